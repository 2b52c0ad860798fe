/*
 * Runs one level of a tow-truck, crane and crusher sequence and keeps the score, timers and lose
 * checks for it. Awake reads saved progress from PlayerPrefs, or picks a random parking spot and
 * start point and saves them, then places the chosen truck, the crane and the car model.
 * truckChange (stage 2) hands control to the crane, btnDestroyCar (stage 3) crushes the car and
 * returns control to the truck, and UpKuzov tips the load, which leads to Win. Update advances
 * each flag-driven timer and runs its delayed step when the timer reaches its limit. Win and Lose
 * stop time and show their panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Filled on the first access to Instance.
    /// </summary>
    private static GameController _instance;

    public static GameController Instance
    {
        get
        {
            // The first access searches the scene and caches the result. If no controller exists,
            // the getter returns null and searches again on the next access.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameController>();
            }

            return _instance;
        }
    }



    // CAR DELIVERING VARIABLES
    public GameObject[] crashedCarPrefabs;
    public Transform[] crashedCarSpawnPoints;
    /// <summary>
    /// Crashed cars placed by SpawnCar and not yet picked up. StartDelivery moves an entry from
    /// here to carsInside.
    /// </summary>
    private List<GameObject> spawnedCars = new List<GameObject>();
    /// <summary>
    /// Cars picked up but not yet delivered. ShowTime prints one timer per entry, and DeliverCar
    /// removes the entry.
    /// </summary>
    private List<GrabableCar> carsInside = new List<GrabableCar>();

    public GameObject[] AllTowTrucks;
    public GameObject ContainerShip;
    public GameObject TowTruck;
    /// <summary>
    /// Read from the "current_vehicle" key in Awake and used as an index into AllTowTrucks, so it
    /// must be within that array.
    /// </summary>
    public int TowTruckIndex;
    public float minContainerY = 2f;

    private int carsDelivered;
    /// <summary>
    /// True while the crane is driven. Rescue reads it to choose which vehicle to reset.
    /// </summary>
    public bool isShip;

	[Header("UI stuff")]
	public Text moneyText;
    public Text timerText;
    public FlyingText deliveryRewardText;
    /// <summary>
    /// Collects frame time so ShowTime rebuilds its text about once per second.
    /// </summary>
    private float showTimer = 0f;
    public Sprite carOnMap;
    private static int ADS_Counter;
    /// <summary>
    /// Static, so the count survives scene reloads. BTN_Pause sets isADS on every third pause.
    /// </summary>
    private static int PauseADS_Counter;
    private static int BackToMenuAds;



    public GameObject joyRotateCabin;
    public Joystick1 joy;
    public float hook_y;
    public GameObject btnChangeControl;
    public GameObject btnChangeWheel;
    public GameObject mainCamera;
    public Slider holder_slider;
    /// <summary>
    /// Set by OnHolderSliderDown and cleared by OnHolderSliderUp.
    /// </summary>
    public bool holder_slider_pressed = false;
    public GameObject holderSlider;
    public Transform hook;
    public bool isCar;
    public int idStartPosition;
    public GameObject[] startPosition;
    public bool isCheckPoint;
    public GameObject[] checkPoints;
    public int idCheckPoint;
    public GameObject tube;
    public GameObject chargeTrigger;
    public GameObject Container;
    public GameObject containerRigid;


    public GameObject finishPoint;
    public GameObject losePanel;

    /// <summary>
    /// Whole minutes of timeGame, recomputed every frame. Win uses it as the bonus.
    /// </summary>
    private float minutes;
    private float seconds;

    public GameObject winPanel;
    public GameObject[] stars;



    public bool isADS;
    /// <summary>
    /// Uses unscaled time, so it keeps counting while Win, Lose or a pause holds timeScale at 0.
    /// </summary>
    public float timerADS;

    /// <summary>
    /// Shared by the isCar and isCheckPoint branches of Update for their two-second switch delay.
    /// Whichever branch finishes resets it to zero.
    /// </summary>
    public float timerChangeCar;

    public Transform inTruckPlace;

    public int indexCar;
    public GameObject[] cars;

    public int yearCar;

    public GameObject currentCar;

    /// <summary>
    /// One index selects the matching entry in parking, cranePositions, autoTriggers, crashers,
    /// dust, particles and truckPositions. A random pick is 0, 1 or 2, so each of those arrays
    /// needs at least three entries.
    /// </summary>
    public int numPosition;
    public GameObject[] parking;
    public GameObject[] cranePositions;
    public GameObject[] autoTriggers;
    public GameObject[] crashers;
    public GameObject[] dust;
    public GameObject[] particles;
    public GameObject[] truckPositions;

    public GameObject btnCrash;

    public GameObject garbage;
    /// <summary>
    /// Starts counting when btnDestroyCar sets isGarbage. At 5 seconds the garbage drop target
    /// appears.
    /// </summary>
    public float timerGarbage;
    public bool isGarbage;

    public GameObject RccCanvas;

    public float timeGame;

    public GameObject[] parkingGroupGarbage;
    public int randomGardage;

    public GameObject kuzovCar;
    public GameObject btnUp;

    public bool isUp;
    public float timerKuzov;
    public GameObject truckParticle;
    public GameObject truckDust;
    public GameObject rotationObj;

    /// <summary>
    /// Delay between isWin being set and Win being called.
    /// </summary>
    public float timerWin;
    public bool isWin;

    public int upgTruck;
    public int upgCrane;

    public int money;
    public int isWinExit;
    public int numMission;

    public Text winHeaderText;
    public Text missionCopleteText;
    public Text rewardText;
    /// <summary>
    /// Whole minutes played when Win runs, shown on top of the base reward of 15. For example, 3
    /// min 40 s gives a bonus of 3 and a shown total of 18.
    /// </summary>
    public int bonus;

    public PointToTarget PTT;

    public GameObject moneyReward;

    public bool isKin;
    /// <summary>
    /// Seconds since truckChange. After one second, Update releases the crane.
    /// </summary>
    float timerKin;

    public GameObject loadingPanel;
    public GameObject arrowObj;

    public Image barHealth;
    public Image barFuel;
    public float Health;
    public float Fuel;
    /// <summary>
    /// Fuel drains only while this is true. truckChange clears it and btnDestroyCar sets it again.
    /// </summary>
    bool isTruck;

    public GameObject loseFuel;
    public GameObject loseHealth;

    /// <summary>
    /// Starts at 5 in Start, and each Damage call removes one point. The bar shows health / 5, so 3
    /// points fill it to 0.6.
    /// </summary>
    public float health;
    /// <summary>
    /// 1 after Start, 2 after truckChange, 3 after btnDestroyCar. Lose reports it.
    /// </summary>
    public int stage;
    /// <summary>
    /// Set by Lose. It stops UpdateFuel from draining fuel and calling Lose again on later frames.
    /// </summary>
    public bool isLose;


    public void OnHolderSliderDown()
    {
        holder_slider_pressed = true;
    }

    public void OnHolderSliderUp()
    {
        holder_slider_pressed = false;
    }

    void Awake()
    {
        numMission = PlayerPrefs.GetInt("numMission", 1);
        money = PlayerPrefs.GetInt("money", 0);

        if (PlayerPrefs.HasKey("numPosition"))
        {
            numPosition = PlayerPrefs.GetInt("numPosition", 0);
        }
        else 
        { 
            // Если параметра нет
            numPosition = Random.Range(0, 3);
            PlayerPrefs.SetInt("numPosition", numPosition);
        }

		// Win and Lose leave timeScale at 0, so a scene loaded after them would stay frozen
		// without this reset.
		Time.timeScale = 1f;

		TowTruckIndex = PlayerPrefs.GetInt ("current_vehicle", 0);
		TowTruck = AllTowTrucks [TowTruckIndex];
		TowTruck.SetActive(true);
        if (PlayerPrefs.HasKey("idStartPosition"))
        {
            idStartPosition = PlayerPrefs.GetInt("idStartPosition", 0);
        }
        else
        {
            // Если параметра нет
            idStartPosition = Random.Range(0, startPosition.Length);
            PlayerPrefs.SetInt("idStartPosition", idStartPosition);
         }

        TowTruck.GetComponent<Transform>().position = startPosition[idStartPosition].GetComponent<Transform>().position;

        // Falls back to 1999 and model 0 when the keys are absent, which is the case after Win
        // deletes them.
        yearCar = PlayerPrefs.GetInt("yearCar", 1999);
        indexCar = PlayerPrefs.GetInt("indexCar", 0);

        // The model is spawned as a child of inTruckPlace and its local position zeroed, so it
        // sits on the truck.
        currentCar = Instantiate(cars[indexCar], inTruckPlace);
        currentCar.transform.localPosition = Vector3.zero;

        parking[numPosition].SetActive(true);

		ContainerShip.SetActive (true);

		// The crane stays kinematic until Update releases it, one second after truckChange.
		ContainerShip.GetComponent<Rigidbody> ().isKinematic = true;
		ContainerShip.transform.position = cranePositions [numPosition].transform.position;

        upgCrane = PlayerPrefs.GetInt("countCrane", 0);
        upgTruck = PlayerPrefs.GetInt("countTruck", 0);

        // Each truck upgrade adds 2 to a base of 40. For example, upgTruck 3 gives a top speed of
        // 46.
        TowTruck.GetComponent<RCCCarControllerV2>().maxspeed = 40 + (upgTruck * 2);

        // The guide arrow first points at the chosen parking spot.
        PTT.target = parking[numPosition].transform;
        isTruck = true;
    }

    /// <summary>
    /// Starts the tipping animation that Update runs. Two seconds later Update sets isWin, and two
    /// seconds after that it calls Win. The 5-coin reward is saved at once.
    /// </summary>
    public void UpKuzov()
    {
        isUp = true;
        money += 5;
        PlayerPrefs.SetInt("money", money);
        moneyReward.SetActive(true);
        truckDust.SetActive(true);
        truckParticle.SetActive(true);
    }

    /// <summary>
    /// Ends the crane stage at the spot chosen by numPosition. It hides the car, starts the crusher
    /// and its effects, puts the truck at the matching truckPositions pose, and gives it back
    /// control and the camera. isGarbage makes Update reveal a random garbage target 5 seconds
    /// later.
    /// </summary>
    public void btnDestroyCar()
    {
        parking[numPosition].SetActive(false);
        crashers[numPosition].GetComponent<Animator>().enabled = true;
        particles[numPosition].SetActive(true);
        dust[numPosition].SetActive(true);
        currentCar.SetActive(false);
        btnCrash.SetActive(false);

        TowTruck.transform.position = truckPositions[numPosition].transform.position;
        TowTruck.transform.rotation = truckPositions[numPosition].transform.rotation;
        TowTruck.GetComponent<RCCCarControllerV2>().enabled = true;
        arrowObj.SetActive(true);

        isGarbage = true;

        money += 5;
        moneyReward.SetActive(true);

        PlayerPrefs.SetInt("money", money);

        RccCanvas.GetComponent<Canvas>().enabled = false;

        FindObjectOfType<RCCCarCamera>().playerCar = TowTruck.transform;
        // The camera sits lower on the truck than the height of 37 used for the crane.
        FindObjectOfType<RCCCarCamera>().height = 5.25f;
        TowTruck.GetComponent<Rigidbody>().isKinematic = false;

        UIManager.Instance.tutorialText.text = "把" + yearCar.ToString() + " " + cars[GameController.Instance.indexCar].name + "车碎片扔进垃圾堆" ;

        // Fuel starts draining again.
        isTruck = true;
        stage = 3;
        Debug.Log("Stage " + stage);
    }

    /// <summary>
    /// Runs after Awake and resets the per-run values: a full tank of 100, 5 health points and
    /// stage 1. It also clears "isWinExit", which NextLevel sets to 1.
    /// </summary>
    private void Start()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Level", numMission.ToString());
        parameters.Add("Truck", upgTruck.ToString());
        parameters.Add("Crane", upgCrane.ToString());

        PlayerPrefs.SetInt("isWinExit", 0);

        Fuel = 100f;

        health = 5;
        barHealth.fillAmount = health / 5f;

        stage = 1;
    }

    /// <summary>
    /// Shows the result and stops time. Deleting the four per-level keys makes the next Awake pick
    /// a new spot and start point and fall back to the default car values.
    /// </summary>
    public void Win()
    {
        CcClass.post_show_inter(1, 1);
        GBNHZshow.Show("win");

        bonus = (int)minutes;

        winHeaderText.text = "关卡 " + numMission.ToString() + " 完成";
        missionCopleteText.text = yearCar.ToString() + " " + cars[indexCar].name + " 现在在垃圾场吗!"; 
        rewardText.text = "奖励: 15 \n" + 
                          "额外: +" + bonus.ToString() + " \n" +
                          "总计: " + (15 + bonus);
        
        // At timeScale 0 every deltaTime-based timer in Update stops, and only the unscaled isADS
        // timer keeps running.
        Time.timeScale = 0f;
        winPanel.SetActive(true);

        PlayerPrefs.DeleteKey("numPosition");
        PlayerPrefs.DeleteKey("idStartPosition");
        PlayerPrefs.DeleteKey("yearCar");
        PlayerPrefs.DeleteKey("indexCar");

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Left_Fuel", Fuel.ToString("0"));
        parameters.Add("Left_Health", health.ToString());
        parameters.Add("Level", numMission.ToString());
        parameters.Add("Truck", upgTruck.ToString());
        parameters.Add("Crane", upgCrane.ToString());

    }

    /// <summary>
    /// Called every frame from Update. Fuel drops by half a unit per second, so a full tank of 100
    /// lasts 200 seconds of truck driving. At zero the value is clamped and Lose is called.
    /// </summary>
    public void UpdateFuel()
    {
        if(isTruck)
        {
            if (!isLose)
            {
                Fuel -= Time.deltaTime / 2;
                barFuel.fillAmount = Fuel / 100;
                if (Fuel <= 0)
                {
                    Fuel = 0;
                    Lose("fuel");
                }
            }
        }
    }

    /// <summary>
    /// Ends stage 1. The truck is frozen, the camera moves to the crane at height 37, and the
    /// driving canvas is hidden. isKin makes Update enable the crane one second later.
    /// </summary>
    public void truckChange()
    {
        btnChangeControl.SetActive(true);
        money += 5;
        PlayerPrefs.SetInt("money", money);
        moneyReward.SetActive(true);
        TowTruck.GetComponent<RCCCarControllerV2>().enabled = false;
        TowTruck.GetComponent<Rigidbody>().isKinematic = true;
        isKin = true;

        FindObjectOfType<RCCCarCamera>().playerCar = ContainerShip.transform;
        FindObjectOfType<RCCCarCamera>().height = 37f;
        RccCanvas.GetComponent<Canvas>().enabled = false;

        isTruck = false;
        stage = 2;
        Debug.Log("Stage++ " + stage);
    }

    /// <summary>
    /// Each call removes one point and calls Lose when health reaches zero or less.
    /// </summary>
    public void Damage()
    {
        health -= 1;
        barHealth.fillAmount = health / 5f;
        if (health <= 0)
        {
            Lose("health");
        }
    }

    /// <summary>
    /// Marks the exit as a win, saves the next mission number, and loads scene 0.
    /// </summary>
    public void NextLevel()
    {
        PlayerPrefs.SetInt("isWinExit",1);
        numMission++;
        PlayerPrefs.SetInt("numMission", numMission);
        loadingPanel.SetActive(true);

        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Stops time and shows the lose panel. A death value of "fuel" or "health" also shows the
    /// matching message object; any other string shows neither.
    /// </summary>
    public void Lose(string death)
    {
        CcClass.post_show_inter(1, 1);
        isLose = true;
        Time.timeScale = 0f;
        losePanel.SetActive(true);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Left_Fuel", Fuel.ToString("0"));
        parameters.Add("Left_Health", health.ToString());
        parameters.Add("Level", numMission.ToString());
        parameters.Add("Stage", stage.ToString());
        parameters.Add("Truck", upgTruck.ToString());
        parameters.Add("Crane", upgCrane.ToString());

        if (death == "fuel")
        {
            loseFuel.SetActive(true);
        }

        if (death == "health")
        {
            loseHealth.SetActive(true);
        }
    }

    /// <summary>
    /// Makes up to 200 random tries for a spawn point. A point is accepted when it is more than
    /// about 54.8 units from the truck and at least 10 units from every spawned car. If no try is
    /// accepted, the last random index is used anyway. The new car is added to the map.
    /// </summary>
    void SpawnCar()
    {
        Transform spawnPosition = crashedCarSpawnPoints[0];
        int mostSuitable = 0;

        int i;
        int spawnedCount = spawnedCars.Count;
        int k;
        bool tooClose;
        for (k = 0; k < 200; k++) //repeat until someone appreciate it
        {
            mostSuitable = Random.Range(0, crashedCarSpawnPoints.Length);
            // 3000 is a squared distance, which is about 54.8 units.
            if (Vector3.SqrMagnitude(crashedCarSpawnPoints[mostSuitable].transform.position - TowTruck.transform.position) > 3000.0f)
            {
                tooClose = false;
                for (i = 0; i < spawnedCount; i++)
                {
                    // 100 is a squared distance, which is 10 units.
                    if (Vector3.SqrMagnitude(crashedCarSpawnPoints[mostSuitable].transform.position - spawnedCars[i].transform.position) < 100.0f) //too close
                    {
                        tooClose = true;
                    }
                }
                if (tooClose == false)
                {
                    // Setting k above the limit of 200 ends the loop.
                    k = 300; //end
                }
            }
        }

        int randomCar = Random.Range(0, crashedCarPrefabs.Length);
        GameObject newCar = Instantiate(crashedCarPrefabs[randomCar], crashedCarSpawnPoints[mostSuitable].position, crashedCarSpawnPoints[mostSuitable].rotation);
        spawnedCars.Add(newCar);
        Map.Instance.AddNew(newCar, carOnMap);
    }

    public void StartDelivery(GrabableCar car)
    {
        carsInside.Add(car); //collection
        spawnedCars.Remove(car.gameObject);
    }

    /// <summary>
    /// The reward is the squared distance between the car's defaultPosition and the truck, divided
    /// by the seconds since the grab, clamped to 100–800. For example, 60 units in 20 s gives 3600
    /// / 20 = 180, and 30 units in 20 s gives 45, which is raised to 100. A new crashed car is then
    /// spawned.
    /// </summary>
    public void DeliverCar(GrabableCar car)
    {
        carsDelivered += 1;

        float distance = Vector3.Magnitude(car.defaultPosition - TowTruck.transform.position);
        int reward = (int)Mathf.Clamp((distance * distance) / (Time.time - car.grabTime), 100.0f, 800.0f);

        deliveryRewardText.ShowMeTheMoney(reward);

        Debug.Log(distance + "  " + (Time.time - car.grabTime));

        carsInside.Remove(car); //main list
        SpawnCar();
    }

    /// <summary>
    /// Once per second, rebuilds the text as m:ss per carried car, separated by two spaces. For
    /// example, 75 s shows as 1:15 and 65 s as 1:05.
    /// </summary>
    void ShowTime()
    {
        showTimer += Time.deltaTime;
        if (showTimer > 1.0f)
        {
            showTimer -= 1.0f;
            string timersText = string.Empty;
            for (int i = 0; i < carsInside.Count; i++)
            {
                int seconds = (int)(Time.time - carsInside[i].grabTime);

                if (seconds % 60 < 10)
                {
                    timersText = timersText + seconds / 60 + ":0" + seconds % 60;
                }
                else
                {
                    timersText = timersText + seconds / 60 + ":" + seconds % 60;
                }
                timersText += "  ";
            }
            timerText.text = timersText;
        }
    }

    /// <summary>
    /// Each flag set elsewhere acts as a one-shot timer. Its branch adds frame time, runs its step
    /// when the limit is reached, then clears the flag and the timer.
    /// </summary>
    void Update()
    {
        UpdateFuel();

        if (isKin)
        {
            timerKin += Time.deltaTime;
            if (timerKin >= 1)
            {
                // Clears the driving UI input before the canvas comes back, so a press still held
                // from before does not reach the crane.
                UIManager.Instance.rccUiController.input = 0; //bez etoto bagi2
                UIManager.Instance.rccUiController.pressing = false;

                RccCanvas.GetComponent<Canvas>().enabled = true;

                // The crane starts at rest: speed is zeroed and brakes applied before its
                // controller and physics are enabled.
                ContainerShip.GetComponent<RCCCarControllerV2>().speed = 0;
                ContainerShip.GetComponent<RCCCarControllerV2>().Braking();
                ContainerShip.GetComponent<RCCCarControllerV2>().enabled = true;
                timerKin = 0;
                isKin = false;
                ContainerShip.GetComponent<Rigidbody>().isKinematic = false;
            }
        }

        moneyText.text = money.ToString();

        if (isWin)
        {
            timerWin += Time.deltaTime;
            if (timerWin >= 2)
            {
                Win();
                timerWin = 0;
                isWin = false;
            }
        }

        if (isUp)
        {
            timerKuzov += Time.deltaTime;
            // Moves 2% of the way toward a point one unit lower and one unit back, measured from
            // the current position. The target therefore moves with the body each frame, which
            // keeps it sliding for the whole 2 seconds.
            kuzovCar.transform.localPosition = Vector3.Lerp(kuzovCar.transform.localPosition, new Vector3(kuzovCar.transform.localPosition.x, kuzovCar.transform.localPosition.y - 1, kuzovCar.transform.localPosition.z - 1), 0.02f);
            kuzovCar.transform.localRotation = Quaternion.Lerp(kuzovCar.transform.localRotation, rotationObj.transform.localRotation, Time.deltaTime);

            if (timerKuzov >= 2)
            {
                isUp = false;
                garbage.SetActive(false);
                isWin = true;
            }
        }

        if (isGarbage)
        {
            timerGarbage += Time.deltaTime;

            // The garbage target appears 5 seconds after the crush.
            if (timerGarbage >= 5)
            {
                RccCanvas.GetComponent<Canvas>().enabled = true;

                garbage.SetActive(true);
                randomGardage = Random.Range(0, parkingGroupGarbage.Length);
                parkingGroupGarbage[randomGardage].SetActive(true);

                PTT.target = parkingGroupGarbage[randomGardage].transform;

                crashers[numPosition].GetComponent<Animator>().enabled = false;
                particles[numPosition].SetActive(false);
                dust[numPosition].SetActive(false);

                isGarbage = false;
                timerGarbage = 0;
            }
        }

        timeGame += Time.deltaTime;

        // For example, timeGame 125.7 gives minutes 2 and seconds 5, shown as "02 : 05".
        minutes = Mathf.Floor(timeGame / 60);
        seconds = Mathf.Floor(timeGame % 60);

        timerText.text = minutes.ToString("00") + " : " + seconds.ToString("00");

        if (isADS)
        {
            timerADS += Time.unscaledDeltaTime;
            if (timerADS >= 4.5)
            {
                timerADS = 0;
                isADS = false;
            }
        }


		// Two seconds after isCar is set, control moves to the crane. The truck is hidden, and the
		// camera and map follow the crane.
		if (isCar) 
		{
            
			timerChangeCar += Time.deltaTime;
			if (timerChangeCar >= 2) 
			{
                isShip = true;
                GameObject.Find("Main Camera").GetComponent<CameraManager>().isCar = true;
                TowTruck.SetActive(false);
                timerChangeCar = 0;

				ContainerShip.GetComponent<RCCCarControllerV2> ().enabled = true;
				GameObject.Find("Main Camera").GetComponent<RCCCarCamera> ().playerCar = ContainerShip.GetComponent<Transform> ();
                isCar = false;

                Map.Instance.Player = ContainerShip.GetComponent<Transform>();
            }
		}

		// The reverse switch: after two seconds the truck is shown again and the crane is
		// disabled.
		if (isCheckPoint)
		{
            timerChangeCar += Time.deltaTime;
			if (timerChangeCar >= 2)
			{
                isShip = false;
                GameObject.Find("Main Camera").GetComponent<CameraManager>().isCar = false;
                TowTruck.SetActive(true);

                UIManager.Instance.BTN_ChangeDrive();
				ContainerShip.GetComponent<RCCCarControllerV2> ().enabled = false;
				GameObject.Find("Main Camera").GetComponent<RCCCarCamera> ().playerCar = TowTruck.GetComponent<Transform> ();
				isCheckPoint = false;

				TowTruck.GetComponent<Rigidbody> ().isKinematic = false;

                Map.Instance.Player = TowTruck.GetComponent<Transform>();
                timerChangeCar = 0;
            }
		}
    }

    public void SetTimeScale(float value)
    {
        // Volume is clamped to 0.01–1. Passing 0 stops time but leaves the volume at 0.01, and
        // values above 1 speed time up while the volume stays at 1.
        AudioListener.volume = Mathf.Clamp(value, 0.01f, 1f);
        Time.timeScale = value;
    }

	public void BTN_Pause()
	{
        CcClass.post_show_inter(2, 1);
        // The static counter sets isADS on the 3rd, 6th, 9th pause and so on.
        PauseADS_Counter += 1;
        if(PauseADS_Counter % 3 == 0)
        {
            isADS = true;
        }
	}

	/// <summary>
	/// Resets whichever vehicle is being driven, as chosen by isShip.
	/// </summary>
	public void Rescue()
	{

		if (isShip) 
		{
			
			ContainerShip.GetComponent<RCCCarControllerV2> ().ResetCar ();

		} 
		else 
		{

            TowTruck.GetComponent<RCCCarControllerV2>().ResetCar();

        }
	}

	public void BTN_BackToMenu()
	{
        // Restores time and volume, which Win, Lose or a pause may have left at 0.
        SetTimeScale(1);
        PlayerPrefs.SetInt("isWinExit", 0);
        SceneManager.LoadScene(0);
    }

    void LoadMenu()
    {
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// The per-level keys stay in PlayerPrefs, so this controller's Awake on reload reuses the same
    /// spot, start point and car.
    /// </summary>
    public void BTN_Restart()
	{
        SetTimeScale(1);
        SceneManager.LoadScene(1);
    }
}
