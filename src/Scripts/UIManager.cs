/*
 * Holds scene UI references and forwards button events to the TruckModes entry chosen in Start by
 * GameController's TowTruckIndex. Each frame, Update re-enables the GameController component if it
 * is disabled. While the rope-down flag is set, Update also repeats the rope action.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{

	private static UIManager _instance;
	public static UIManager Instance
	{
		get
		{
			// Found lazily on first access, and stays null if the scene has no UIManager.
			if (_instance == null)
			{
				_instance = FindObjectOfType<UIManager>();
			}

			return _instance;
		}
	}

	public Canvas RCCCanvas;

	public GameObject driveButton;
	public GameObject grabCarButton;
	public GameObject unloadCarButton;
	public GameObject ropeButton;

	public TruckModes[] allTruckModes;
	public TruckModes truckModes;

	private TruckModes.State state;

	public RCCUIController rccUiController;

	public Text tutorialText;

	private int VehicleIndex;

	void Start()
	{
        // TowTruckIndex must be a valid index into allTruckModes, or this throws.
        truckModes = allTruckModes[GameController.Instance.TowTruckIndex];
        tutorialText.text = "把 " + GameController.Instance.yearCar.ToString() + " " + GameController.Instance.cars[GameController.Instance.indexCar].name + " 车送到汽车改装厂";
    }
	public void btnChangeControl()
	{
		truckModes.btnChangeMode();
		GameController.Instance.btnChangeControl.SetActive(false);
	}

	public void btChangeDrive()
	{
		truckModes.btnChangeDrive();
	}
	

    void Update()
	{
        // GameObject.Find runs by name every frame, twice when the component is disabled.
        if (!GameObject.Find("GAME_CONTROLLER").GetComponent<GameController>().enabled )
        {
            GameObject.Find("GAME_CONTROLLER").GetComponent<GameController>().enabled = true;
        }


		if (RopeIsOn)
		{
			BTN_Rope();
		}
	}


	#region UIEvents

	public void BTN_StartParking()
	{
        truckModes.BTN_StartParking();
	}

	public void BTN_AlternateStartParking()
	{
		truckModes.BTN_AlternateParking();
	}

	public void BTN_GrabTheCar()
	{
		truckModes.BTN_GrabTheCar();
	}



	public void BTN_ChangeDrive()
	{
		truckModes.btnChangeDrive();
	}

	/// <summary>
	/// Set by the press-down handler and cleared by the release handler, so holding the button
	/// calls BTN_Rope once per frame.
	/// </summary>
	bool RopeIsOn;


	public void BTN_Rope_Up()
	{
		RopeIsOn = false;
	}

	public void BTN_Rope_Down()
	{
		RopeIsOn = true;
	}

	public void BTN_Rope()
	{
		truckModes.BTN_Rope();
	}

	public void BTN_Drive()
	{
		truckModes.BTN_Drive();
	}

	public void BTN_Unload()
	{
		truckModes.BTN_Unload();
	}


	#endregion
}
