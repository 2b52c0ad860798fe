/*
 * Drives a five-star rating panel. Each press lights the chosen number of stars, then either opens
 * a feedback email or the store page, depending on the score and Application.companyName. Support
 * addresses come from a lowercased, trimmed company-name table, and disabling the panel turns
 * every star off again.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class RateAs : MonoBehaviour 
{
	/// <summary>
	/// starsOn and starsOff are parallel arrays indexed by star. Both need at least 5 entries,
	/// because every loop here runs to index 4.
	/// </summary>
	public GameObject[] starsOn;
	public GameObject[] starsOff;
	/// <summary>
	/// Awake replaces this initial value with the result of GetEmail.
	/// </summary>
	private string email = "support@publisher11.example";


	/// <summary>
	/// Hiding the panel resets it, so it opens with no stars lit next time.
	/// </summary>
	void OnDisable()
	{
		for (var i = 0; i < 5; i++) 
		{
			starsOn[i].SetActive(false);
			starsOff[i].SetActive(true);
        }
	}

    void Awake()
    {
        email = GetEmail();
    }

    /// <summary>
    /// Only lowercases and trims. Unlike the URL tables, inner spaces stay, so "Some Name" would
    /// not match a key written without the space.
    /// </summary>
    private string GetEmail()
    {
        string email = string.Empty;
        email = Application.companyName;
        email = email.ToLower().Trim();

           switch (email)
            {
                case "dorsatix":
                    email = "support@publisher01.example";
                    break;
                case "talnedex":
                    email = "support@publisher09.example";
                    break;
                case "talnelor":
                    email = "support@publisher16.example";
                    break;
                case "dalbevex":
                    email = "support@publisher24.example";
                    break;
                case "fensazo":
                    email = "support@publisher19.example";
                    break;
                case "zendevex":
                    email = "support@publisher04.example";
                    break;
                case "briberio":
                    email = "support@publisher06.example";
                    break;
                case "lanridor":
                    email = "support@publisher11.example";
                    break;
                case "norrotec":
                    email = "support@publisher23.example";
                    break;
                case "fenvivo":
                    email = "support@publisher03.example";
                    break;
                case "valdatix":
                    email = "support@publisher05.example";
                    break;
                case "galnonor":
                    email = "support@publisher17.example";
                    break;
                case "torsavia":
                    email = "support@publisher22.example";
                    break;
                case "branotor":
                    email = "support@publisher29.example";
                    break;
                case "ixsaro":
                    email = "support@publisher28.example";
                    break;
                case "melleto":
                    email = "support@publisher15.example";
                    break;
                case "calrolor":
                    email = "support@publisher12.example";
                    break;
				case "quasato":
					email = "support@publisher08.example";
	                break;
	                // Unlisted companies get an empty address.
	                default:
                    email = string.Empty;
		                break;
            }
        return email;
    }

	/// <summary>
	/// n is the number of stars chosen, from 0 to 5. For n = 3, stars 0–2 are lit and stars 3–4 are
	/// dark. An n above 5 would index past the arrays.
	/// </summary>
	public void RateAsButton(int n)
	{
		for(int i = 0; i < n; i++)
		{
			starsOn[i].SetActive(true);
			starsOff[i].SetActive(false);
		}

		for(int i = n; i < 5; i++)
		{
			starsOn[i].SetActive(false);
			starsOff[i].SetActive(true);
		}

        // Exact, case-sensitive name test; only that spelling is sent to the Amazon page.
        if (Application.companyName != "ValnoNix" && Application.companyName != "ValnoNix")
        {
            // Scores of 1–3 open a mail draft whose subject is the product name and whose body
            // contains the score. Scores of 4 and 5 open the Google Play page for this app.
            if (n < 4)
                Application.OpenURL("mailto:" + GetEmail() + "?subject=" + Application.productName + "&body=I rate this game at " + n);
            else
                Application.OpenURL("market://details?id=" + Application.identifier);
            }
		else
			Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=" + Application.identifier);
	}
}
