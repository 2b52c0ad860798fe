/*
 * Opens external web pages from UI buttons. OpenPolicy prefers the policy address from GBNHZinit
 * and falls back to a fixed table keyed on the normalized Application.companyName. OpenGameURL
 * either opens this app's own store page or, when isMoreGames is set, a publisher listing picked
 * from a second table keyed the same way. Both paths end in a single Application.OpenURL call, so
 * the table only decides which string is passed.
 */
using UnityEngine;

public class BtnUrl : MonoBehaviour {
    /// <summary>
    /// Chooses which branch OpenGameURL takes: false opens this app's own store page, true opens
    /// the publisher's listing of games.
    /// </summary>
    public bool isMoreGames;
    /// <summary>
    /// Meant to be wired to a button; it reads the current company name on every call, so nothing
    /// is cached between presses.
    /// </summary>
    public void OpenPolicy()
    {
        string url = GBNHZinit.GetUrlPolicy();

        if (url.Length < 10)
        {
            // Normalizes the name before matching: " Some Name " becomes "somename". Case, outer
            // spaces and inner spaces therefore never affect the match.
            string companyName = Application.companyName.ToLower().Trim().Replace(" ", string.Empty);

            // A name with no matching case leaves url as GBNHZinit returned it, so an unknown
            // company still opens that short value.
            switch (companyName)
            {
                case "dorsatix":
                    url = "https://publisher01.example/privacy-policy";
                    break;
                case "sydavel":
                    url = "http://publisher02.example/privacy-policy";
                    break;
                case "fenvivo":
                    url = "https://publisher03.example/privacy-policy";
                    break;
                case "zendevex":
                    url = "https://publisher04.example/privacy-policy";
                    break;
                case "valdatix":
                    url = "https://publisher05.example/privacy-policy";
                    break;
                case "briberio":
                    url = "https://publisher06.example/privacy-policy";
                    break;
                case "galravo":
                    url = "http://publisher07.example/privacy-policy";
                    break;
                case "quasato":
                    url = "https://publisher08.example/privacy-policy";
                    break;
                case "talnedex":
                    url = "http://publisher09.example/privacy-policy";
                    break;
                case "evvenor":
                    url = "https://publisher10.example/privacy-policy";
                    break;
                case "lanridor":
                    url = "http://publisher11.example/privacy-policy";
                    break;
                case "calrolor":
                    url = "https://publisher12.example/privacy-policy";
                    break;
                case "dralevan":
                    url = "https://publisher13.example/privacy-policy";
                    break;
                case "melvevan":
                    url = "https://publisher14.example/privacy-policy";
                    break;
                case "melleto":
                    url = "https://publisher15.example/privacy-policy";
                    break;
                case "talnelor":
                    url = "http://publisher16.example/privacy-policy";
                    break;
                case "galnonor":
                    url = "https://publisher17.example/privacy-policy";
                    break;
                case "lannovex":
                    url = "https://publisher18.example/privacy-policy";
                    break;
                case "fensazo":
                    url = "http://publisher19.example/privacy-policy";
                    break;
                case "branonex":
                    url = "https://publisher20.example/privacy-policy";
                    break;
                case "zenvidex":
                    url = "http://publisher21.example/privacy-policy";
                    break;
                case "torsavia":
                    url = "https://publisher22.example/privacy-policy";
                    break;
                case "norrotec":
                    url = "https://publisher23.example/privacy-policy";
                    break;
                case "dalbevex":
                    url = "http://publisher24.example/privacy-policy";
                    break;
                case "valreza":
                    url = "https://publisher25.example/privacy-policy";
                    break;
                case "calmevex":
                    url = "https://publisher26.example/privacy-policy";
                    break;
                case "obbeza":
                    url = "http://publisher27.example/privacy-policy";
                    break;
                case "ixsaro":
                    url = "https://publisher28.example/privacy-policy";
                    break;
                case "torrovik":
                    url = "https://publisher14.example/privacy-policy";
                    break;
                    case "branotor":
                    url = "https://publisher29.example/privacy-policy";
                    break;
            }
        }
        // Opens whichever string survived the steps above, either the configured address or the
        // table entry.
        Application.OpenURL (url);
    }
    /// <summary>
    /// Meant to be wired to a "rate" or "more games" button. Which store and which page are opened
    /// depends only on isMoreGames and Application.companyName.
    /// </summary>
    public void OpenGameURL()
    {
        if (!isMoreGames)
        {
            if (Application.companyName != "ValnoNix" && Application.companyName != "ValnoNix")
                Application.OpenURL("market://details?id=" + Application.identifier);
            else
                Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=" + Application.identifier);
        }
        else
        {
            // Starts empty, so any company name not listed in the switch reaches OpenURL with an
            // empty string.
            string url = string.Empty;
            // Uses the same normalization as OpenPolicy, so both tables must use lowercase keys
            // with no spaces.
            string companyName = Application.companyName.ToLower().Trim().Replace(" ", string.Empty);


            switch (companyName)
            {
                // Only this key points to an Amazon app-store search; most of the other keys point
                // to Google Play developer pages.
                case "valnonix":
                    url = "http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Publisher%2000&node=2350149011";
                    break;
                case "dorsatix":
                    url = "https://play.google.com/store/apps/developer?id=Publisher01";
                    break;
                case "sydavel":
                    url = "https://play.google.com/store/apps/developer?id=Publisher02";
                    break;
                case "fenvivo":
                    url = "https://play.google.com/store/apps/developer?id=Publisher03";
                    break;
                case "zendevex":
                    url = "https://play.google.com/store/apps/developer?id=Publisher04";
                    break;
                case "valdatix":
                    url = "https://play.google.com/store/apps/developer?id=Publisher05";
                    break;
                case "briberio":
                    url = "https://play.google.com/store/apps/developer?id=Publisher06";
                    break;
                case "galravo":
                    url = "https://play.google.com/store/apps/developer?id=Publisher07";
                    break;
                case "quasato":
                    // This case deliberately sets url to empty instead of a listing address.
                    url = string.Empty;
                    break;
                case "talnedex":
                    url = "https://play.google.com/store/apps/developer?id=Publisher09";
                    break;
                case "evvenor":
                    url = "https://play.google.com/store/apps/developer?id=Publisher10";
                    break;
                case "lanridor":
                    url = "https://play.google.com/store/apps/developer?id=Publisher11";
                    break;
                case "calrolor":
                    url = "https://play.google.com/store/apps/developer?id=Publisher12";
                    break;
                case "dralevan":
                    url = "https://play.google.com/store/apps/developer?id=Publisher13";
                    break;
                case "melvevan":
                    // This case also leaves the address empty.
                    url = string.Empty;
                    break;
                case "melleto":
                    url = "https://play.google.com/store/apps/developer?id=Publisher15";
                    break;
                case "talnelor":
                    url = "https://play.google.com/store/apps/developer?id=Publisher16";
                    break;
                case "galnonor":
                    url = "https://play.google.com/store/apps/developer?id=Publisher17";
                    break;
                case "lannovex":
                    url = "https://play.google.com/store/apps/developer?id=Publisher18";
                    break;
                case "fensazo":
                    url = "https://play.google.com/store/apps/developer?id=Publisher19";
                    break;
                case "branonex":
                    url = "https://play.google.com/store/apps/developer?id=Publisher20";
                    break;
                case "zenvidex":
                    url = "https://play.google.com/store/apps/developer?id=Publisher21";
                    break;
                case "torsavia":
                    // Uses Play's "dev?id=" form with a numeric id instead of the "developer?id="
                    // form with a name that most entries use.
                    url = "https://play.google.com/store/apps/dev?id=0000000000000000022";
                    break;
                case "norrotec":
                    url = "https://play.google.com/store/apps/developer?id=Publisher23";
                    break;
                case "dalbevex":
                    url = "https://play.google.com/store/apps/developer?id=Publisher24";
                    break;
                case "valreza":
                    url = "https://play.google.com/store/apps/developer?id=Publisher25";
                    break;
                case "calmevex":
                    url = "https://play.google.com/store/apps/developer?id=Publisher26";
                    break;
                case "obbeza":
                    url = "https://play.google.com/store/apps/developer?id=Publisher27";
                    break;
                case "ixsaro":
                    url = "https://play.google.com/store/apps/developer?id=Publisher28";
                    break;
                case "torrovik":
                    url = "https://play.google.com/store/apps/developer?id=Publisher30";
                    break;
                case "branotor":
                    url = "https://play.google.com/store/apps/dev?id=0000000000000000029";
                    break;
                // These two keys, here and below, lead to Apple store search links instead of
                // Google Play.
                case "britevel":
                    url = "https://search.itunes.apple.com/WebObjects/MZContentLink.woa/wa/link?mt=8&path=apps%2fpublisher31";
                    break;
                case "valdelor":
                    url = "https://search.itunes.apple.com/WebObjects/MZContentLink.woa/wa/link?mt=8&path=apps%2fpublisher32";
                    break;
            }

            // The store app or browser that opens is chosen by the platform from the URL scheme;
            // this method does not check the result.
            Application.OpenURL(url);
        }
    }
}
