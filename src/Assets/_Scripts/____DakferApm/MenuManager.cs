/*
 * Runs the main menu: Start loads money and the crane and truck upgrade counts from PlayerPrefs
 * and lights the earned cells. btnUpgrade buys one level and saves, and Update redraws money and
 * prices every frame. Awake runs before Start, so when the stored win-exit flag is 1 it hides the
 * main menu and opens the mission window at once. StartGame fixes a random car and year in
 * PlayerPrefs, so the same pair shows until those keys are cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

    private static MenuManager _instance;
    public static MenuManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuManager>();
            }
            return _instance;
        }
    }

    public  int yearCar;
    public  int indexCar;
    public  GameObject[] cars;

    public GameObject missionWindow;
    public int numMission;
    public Text textMission;
    public Text textNameCar;

    //Погрузчик и кран    
    public Image[] cellsCrane, cellsTruck;
    public Sprite imgOn;
    public Image imgOff;
    public GameObject btnUpgCrane, btnUpgTruck;
    public int countCrane, countTruck, cost, money;

    public Text Text_Money, textCostCrane, textCostTruck;
    public GameObject panelLoading;
    public int isWinExit;
    public GameObject mainMenu;
    private void Awake()
    {
        CcClass.CreateInstance();
        
        isWinExit = PlayerPrefs.GetInt("isWinExit",0);
        if(isWinExit == 1)
        {
            mainMenu.SetActive(false);
            StartGame();
        }      
    }

    void Start()
    {
        Load();
        UpdateStats();
    }

    public void Load()
    {
        money = PlayerPrefs.GetInt("money", 0);
        countCrane = PlayerPrefs.GetInt("countCrane", 0);
        countTruck = PlayerPrefs.GetInt("countTruck", 0);
    }

    public void btnUpgrade(int num)
    {
        if(num == 0)
        {
            // The price is 10 plus 10 per level owned: 10 at level 0, 40 at level 3.
            if (money >= 10 + 10 * countCrane)
            {
                GBNHZshow.Show("upgrade");
                
                money -= 10 + 10 * countCrane;
                countCrane += 1;
                // The crane button hides after the tenth purchase and the truck button after the
                // ninth, so each cell array must be at least that long.
                if (countCrane > 9)
                {
                    btnUpgCrane.SetActive(false);
                }
                // Only turns cells on; earlier cells are never reset to off.
                for (int i = 0; i <= countCrane - 1; i++)
                {
                    cellsCrane[i].sprite = imgOn;
                }
            }
        }
        else if(num == 1)
        {
            if (money >= 10 + 10 * countTruck)
            {
                GBNHZshow.Show("upgrade");
                money -= 10 + 10 * countTruck;
                countTruck += 1;                
                if (countTruck >= 9)
                {
                    btnUpgTruck.SetActive(false);
                }
                for (int i = 0; i <= countTruck - 1; i++)
                {
                    cellsTruck[i].sprite = imgOn;
                }
            }
        }


        // Saves even when nothing was bought.
        Save();
    }



    public void Play()
    {
        // Saving first keeps purchases when the scene changes.
        Save();        
        panelLoading.SetActive(true);
        Application.LoadLevel(1);
    }

    public void UpdateStats()
    {
        // Uses the same thresholds as btnUpgrade, so a restored menu matches the one that was
        // left.
        if (countCrane > 9)
        {
            btnUpgCrane.SetActive(false);
        }
        if (countTruck >= 9)
        {
            btnUpgTruck.SetActive(false);
        }
        for (int i = 0; i <= countTruck - 1; i++)
        {
            cellsTruck[i].sprite = imgOn;
        }
        for (int i = 0; i <= countCrane - 1; i++)
        {
            cellsCrane[i].sprite = imgOn;
        }
    }


    public void Save()
    {
        PlayerPrefs.SetInt("money", money);
        PlayerPrefs.SetInt("countTruck", countTruck);
        PlayerPrefs.SetInt("countCrane", countCrane);
    }

    void Update()
    {
        Text_Money.text = money.ToString();
        textCostCrane.text = (10 + 10 * countCrane).ToString();
        textCostTruck.text = (10 + 10 * countTruck).ToString();
    }

    public void StartGame()
    {
        // Clears the stored flag so the next menu load shows the main menu again.
        PlayerPrefs.SetInt("isWinExit", 0);
        numMission = PlayerPrefs.GetInt("numMission",1);
        if (PlayerPrefs.HasKey("yearCar"))
        {
            yearCar = PlayerPrefs.GetInt("yearCar");
        }
        else
        {
            // The upper bound is exclusive, which gives years 1960 to 1999.
            yearCar = Random.Range(1960,2000);
            PlayerPrefs.SetInt("yearCar", yearCar);
        }
        if (PlayerPrefs.HasKey("indexCar"))
        {
            indexCar = PlayerPrefs.GetInt("indexCar");
        }
        else
        {
            // cars must not be empty, or the lookup for the mission label fails.
            indexCar = Random.Range(0, cars.Length);
            PlayerPrefs.SetInt("indexCar", indexCar);
        }

        textMission.text = "关卡 " + numMission;
        textNameCar.text = cars[indexCar].name + " " +  yearCar;

        missionWindow.SetActive(true);
    }

}
