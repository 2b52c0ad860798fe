/*
 * Builds the garage menu scene in code. It makes a canvas and a MenuManager whose fields are
 * filled with the car objects, labels, level cells and panels. Buttons store persistent listeners
 * that name a target and a method, sometimes with a string argument. The rating, mission, loading
 * and ad-test panels start hidden and are toggled by SetActive listeners.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Scenery;

// Scene 0: the garage menu.
public static class MenuScene
{
    public static readonly string[] CarNames = { "Volga", "Moskvich", "Zhiguli", "Pobeda" };

    public static void Build()
    {
        // NewCanvas runs first because it sets the default parent for Ui objects and empties
        // Host.Panels, which each Panel call below adds to.
        NewCanvas();
        var menu = Obj("MenuManager").Add<MenuManager>();
        var cars = Obj("Cars");
        menu.cars = CarNames.Select(n => Obj(n, cars.transform)).ToArray();
        menu.imgOn = new Sprite { name = "on" };
        var off = new Sprite { name = "off" };

        var main = Panel("MainMenu", true).transform;
        menu.mainMenu = main.gameObject;
        menu.Text_Money = Label("Money", "", main);
        menu.textCostCrane = Label("CraneCost", "", main);
        // Each level row has ten cells, CraneLevel0 to CraneLevel9, and all start with the off
        // sprite.
        menu.cellsCrane = Cells("CraneLevel", main, off, 10);
        // Both upgrade buttons call btnUpgrade; only the argument differs, "0" for the crane and
        // "1" for the truck.
        menu.btnUpgCrane = Button("UpgradeCrane", main, menu, "btnUpgrade", "0");
        menu.textCostTruck = Label("TruckCost", "", main);
        menu.cellsTruck = Cells("TruckLevel", main, off, 10);
        menu.btnUpgTruck = Button("UpgradeTruck", main, menu, "btnUpgrade", "1");
        Button("StartGame", main, menu, "StartGame");

        var mission = Panel("MissionWindow", false).transform;
        menu.missionWindow = mission.gameObject;
        menu.textMission = Label("Mission", "", mission);
        menu.textNameCar = Label("CarName", "", mission);
        Button("Play", mission, menu, "Play");
        // This button carries two listeners: the first hides the mission window, and the one added
        // by Wire shows the main menu again.
        Button("Close", mission, mission.gameObject, "SetActive", "false").Wire(main.gameObject, "SetActive", "true");

        var loading = Panel("Loading", false);
        menu.panelLoading = loading;
        Label("LoadingText", "", loading.transform).gameObject.Add<LoadingAnim>(a => a.texts = new[] { "Loading", "Loading.", "Loading..", "Loading..." });

        var rate = Panel("RatePanel", false);
        var rateAs = rate.Add<RateAs>();
        rateAs.starsOn = new GameObject[5];
        rateAs.starsOff = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // For i = 0 the button is Star1 and passes "1" to RateAsButton, so the arguments run 1
            // to 5. The starsOn children start inactive and the starsOff children active, so every
            // star starts empty.
            var star = Button("Star" + (i + 1), rate.transform, rateAs, "RateAsButton", (i + 1).ToString()).transform;
            rateAs.starsOn[i] = Ui(star.name + "On", star, active: false);
            rateAs.starsOn[i].Add<Image>(c => c.sprite = new Sprite { name = "star" });
            rateAs.starsOff[i] = Ui(star.name + "Off", star);
            rateAs.starsOff[i].Add<Image>(c => c.sprite = new Sprite { name = "empty" });
        }
        Button("CloseRate", rate.transform, rate, "SetActive", "false");
        Button("Rate", main, rate, "SetActive", "true");

        // Puts an image button on the main menu at x and adds a T component to it, running set on
        // it when given. The click is wired to that component's method with no argument.
        GameObject Link<T>(string name, float x, string method, System.Action<T> set = null) where T : Component
        {
            var go = Ui(name, main, x);
            go.Add<Image>(i => i.sprite = new Sprite { name = "link" });
            go.Add<UnityEngine.UI.Button>().onClick.AddPersistentListener(go.Add(set), method);
            return go;
        }
        var links = new[]
        {
            Link<BtnUrl>("Privacy", 100, "OpenPolicy"),
            Link<BtnUrl>("GamePage", 200, "OpenGameURL"),
            Link<BtnUrl>("MoreGames", 300, "OpenGameURL", b => b.isMoreGames = true),
            Link<ButtonYouTube>("YouTube", 400, "OpenUrlYouTube"),
        };
        Obj("Resizer").Add<Resizer>(r => r.btn = links);
        Button("NextScene", main, Obj("SceneSwaper").Add<SceneSwaper>(), "NextScene");
        var music = Obj("Music");
        music.Add<MusicManager>(m => m.MusicSources = Enumerable.Range(0, 3).Select(i => Obj("Music" + i, music.transform, active: false)).ToArray());
        foreach (var source in music.GetComponent<MusicManager>().MusicSources) source.Add<AudioSource>();

        var ads = Panel("AdsTest", false);
        ads.Add<TestAds>(t =>
        {
            // Set reaches non-public fields by name. AdsLoading is a panel nested inside the ads
            // panel.
            Set(t, "loadingPanel", Panel("AdsLoading", false, ads.transform));
            Set(t, "charText", Label("AdsStatus", "", ads.transform));
            Set(t, "bookId", "characters");
        });
        Button("AdsRestart", ads.transform, ads.GetComponent<TestAds>(), "Restart");
        Button("AdsReward", ads.transform, ads.GetComponent<TestAds>(), "Reward");
        Button("AdsClose", ads.transform, ads, "SetActive", "false");
        Button("OpenAdsTest", main, ads, "SetActive", "true");

        var shade = Panel("Shade", false);
        Obj("ShowHide").Add<ShowHide>(h => { h.menu = new[] { rate, mission.gameObject, ads }; h.btns = new[] { shade }; });
    }
}
