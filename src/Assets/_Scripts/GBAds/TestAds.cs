/*
 * Shows load status in a UI text while a loading panel covers the screen. Enabling the component
 * shows the panel and registers OnAdsLoad with GBNHZinit, and disabling removes that listener
 * again. When the callback fires, OnAdsLoad appends a success or failure line, sets adsLoaded and
 * hides the panel whatever the result was. Restart shows the panel again and reloads a scene, and
 * Reward replaces the whole text rather than appending to it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestAds : MonoBehaviour {


	[SerializeField]
	private GameObject loadingPanel;
	[SerializeField]
	private Text charText;
	[SerializeField]
	private string bookId;

	[System.Serializable]
	public class CharInfo
	{
		public string name;
		public int age;
		public float health;
	}

	bool adsLoaded = false;
	bool balanceLoaded = false;

	// Use this for initialization
	void Start ()
	{
		charText.text = "Загрузка данных..\n";
	}
	void OnEnable()
	{
		loadingPanel.SetActive(true);
		GBNHZinit.AddOnLoadListener(OnAdsLoad);
	}

	void OnDisable()
	{
		// This pairs with the registration in OnEnable, so each enable adds the listener and each
		// disable takes it off again.
		GBNHZinit.RemoveOnLoadListener(OnAdsLoad);
	}

	void OnAdsLoad(bool ok)
	{
		if(ok)
			charText.text += "Загружены данные по Crosspromo и Youtube\n";
		else
		{
			charText.text += "Не загружены данные по Crosspromo и Youtube\n";
		}
		adsLoaded = true;
		loadingPanel.SetActive(false);
	}





	void OnLoad(string id, bool succsess)
	{
	    if (id == bookId)
	    {
	        CharInfo[] heroes = GBNCloud.ReadSheet<CharInfo>(bookId, "characters");
	        if (heroes != null)
	        {
	            if (!succsess)
	            {
	                charText.text += "<color=red>Облако недоступно</color>\n" + "Загружены данные из <b>файла</b>\n";
	            }
	            else
	            {
	                charText.text += "Облако доступно\n" + "Загружены данные из <b>облака</b>\n";
	            }

	            for (int i = 0; i < heroes.Length; i++)
	            {
	                charText.text += i.ToString() + " - " + heroes[i].name + " (" + heroes[i].age + ") <color=red>" + heroes[i].health + "</color>\n";
	            }
	        }
	        else
	        {
	            if (!succsess)
	            {
	                charText.text += "<color=red>Облако недоступно</color>\n" + "Данных в файле нет\n";
	            }
	            else
	            {
	                charText.text += "Облако доступно\n" + "Данных нет\n";
	            }
	        }
	        balanceLoaded = true;
	        if (adsLoaded)
	        {
	            loadingPanel.SetActive(false);
	        }
	    }
	}

	public void Restart()
	{
		loadingPanel.SetActive(true);

		// Build index 0 is the first scene in the build settings. The panel shown just above stays
		// visible until the reload replaces this object.
		SceneManager.LoadScene(0);
	}

	public void Reward()
	{
		charText.text = "Reward\n";
	}
}
