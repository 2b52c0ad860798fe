/*
 * Controls a container and the game's delivery steps. Start optionally records the rotation so
 * Update can hold the yaw fixed, finds a "Marker" child when none is set, and connects any Joint
 * to a rigidbody on a newly created object. A trigger tagged "Charge" starts delivery: it picks a
 * random checkpoint, moves the tube there, switches the truck's drive mode, zeroes the cabin
 * joystick, makes ContainerShip dynamic and hides this object. A trigger tagged "Blowout" finishes
 * the job: it hides the tow truck and shows the finish point, moves the tube there, tags
 * ContainerShip as "Car" and hides the chosen checkpoint.
 */
using UnityEngine;

public class Container : MonoBehaviour
{
    public bool floor;
    public Vector3 rot;
    public float min_y;
    public GameObject marker;
    public float mult = 1f;
    Joint jt;

    void Start()
    {
        // Only floor containers record the starting rotation, whose y is held in Update.
        if(floor)
            rot = transform.rotation.eulerAngles;
        if (marker == null)
        {
            Transform _marker = transform.Find("Marker");
            if (_marker != null)
                marker = _marker.gameObject;
        }
        if (jt == null)
        {
            jt = GetComponent<Joint>();
        }

        if (jt != null)
        {
            GameObject tmp = new GameObject("Attachment Point");
            Rigidbody rgbd = tmp.AddComponent<Rigidbody>();
            jt.connectedBody = rgbd;
            Destroy(tmp);
            // Lifts the container 0.01 units after the joint is connected.
            transform.Translate(Vector3.up * 0.01f);
        }
    }


    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Charge"))
        {
            // The integer Random.Range excludes its upper bound, so the index is 0 to 4 and
            // checkPoints needs at least five entries.
            GameController.Instance.idCheckPoint = UnityEngine.Random.Range(0, 5);
            GameController.Instance.checkPoints[GameController.Instance.idCheckPoint].SetActive(true);
            GameController.Instance.tube.GetComponent<Transform>().position = GameController.Instance.checkPoints[GameController.Instance.idCheckPoint].GetComponent<Transform>().position;
            GameController.Instance.chargeTrigger.SetActive(false);
            GameController.Instance.TowTruck.GetComponent<TruckModes>().btnChangeDrive();
            // The joystick input is zeroed so the cabin stops turning after the mode change.
            GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.x = 0;
            GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.y = 0;
            GameController.Instance.chargeTrigger.SetActive(false);
            GameController.Instance.ContainerShip.GetComponent<Rigidbody>().isKinematic = false;
            UIManager.Instance.tutorialText.text = "Deliver the container to the point";
            GameController.Instance.tube.SetActive(false);
            GameController.Instance.Container.SetActive(true);
            GameController.Instance.isCar = true;
            gameObject.SetActive(false);
        }

        if (col.CompareTag("Blowout"))
        {
            Debug.Log("BLOWOUT");
            UIManager.Instance.BTN_ChangeDrive();
            GameController.Instance.isCar = true;
            GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.x = 0;
            GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.y = 0;
            GameController.Instance.ContainerShip.GetComponent<Rigidbody>().isKinematic = false;
            GameController.Instance.TowTruck.SetActive(false);
            GameController.Instance.finishPoint.SetActive(true);
            UIManager.Instance.tutorialText.text = "Ride to the port";
            GameController.Instance.tube.GetComponent<Transform>().position = GameController.Instance.finishPoint.GetComponent<Transform>().position;
            GameController.Instance.ContainerShip.tag = "Car";
            // Uses the index stored by the "Charge" branch, so that branch must have run first.
            GameController.Instance.checkPoints[GameController.Instance.idCheckPoint].SetActive(false);
        }
    }

    void Update()
    {
        // Keeps the x and z rotation from physics but forces the yaw back to the recorded value.
        if (floor)
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, rot.y, transform.rotation.eulerAngles.z);
    }
}
