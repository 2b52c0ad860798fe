/*
 * Drives a tow-crane truck through a pickup-and-delivery cycle as a state machine: driving, lining
 * up on a parking spot, sliding into it, grabbing a car by rope or platform, driving to base and
 * unloading. Trigger callbacks record the target spot, the car and the unload zone, and UI button
 * handlers change state. StateCheck, run from Update, turns the current state and crane part
 * positions into which buttons are shown. Two instances can cooperate: the one with
 * checkMeInUpdate also ticks its AlternateTruckModes, and button handlers forward to that
 * alternate while alternateMode is set. FixedUpdate separately turns the crane tower and arm from
 * a joystick and a slider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TruckModes : MonoBehaviour
{
    /// <summary>
    /// Values 0 to 6 have cases in StateCheck; alternatemode has none, so a truck in that state
    /// changes no buttons.
    /// </summary>
    public enum State
    {
        driving = 0,
        parking = 1,
        tryingToGrab = 2,
        rope = 3,
        movePlatform = 4,
        drivingToBase = 5,
        unloading = 6,
        alternatemode = 1000
    }

    /// <summary>
    /// True on the instance that runs the cycle. It takes GoodPosition triggers, while an instance
    /// with false takes GoodPositionAlternate triggers and is ticked by the other.
    /// </summary>
    public bool checkMeInUpdate = true;

    /// <summary>
    /// States => 0-driving, 1-parking, 2-tryingToGrab, 3-rope, 4-movePlatform, 5-drivingToBase, 6-unloading
    /// </summary>

    private bool isInsideParkingTrigger;
    /// <summary>
    /// Transform of the parking trigger last entered: its forward is the required heading and its
    /// pose is the parking target.
    /// </summary>
    private Transform goodPlace;
    private bool isInsideUnloadTrigger;
    public GameObject rcCanvas;
    private float dotProduct;
    public RCCCarControllerV2 rccCarController;
    private Rigidbody rb;
    /// <summary>
    /// Seconds since btnChangeMode; at 2 the driving canvas returns and the crane controls are
    /// switched on.
    /// </summary>
    public float timerChangeLengs = 0;
    public GameObject Lengs;
    public bool isChange = false;
    public bool isLoading;

    /// <summary>
    /// A set of crane part positions that must be reached; CheckReqs shows how the arrays pair up
    /// by index.
    /// </summary>
    [System.Serializable]
    public class ControlValuesReq
    {
        public int[] valueIndexes;
        public float[] values;
        public bool customSqrLimits;
        /// <summary>
        /// Allowed absolute difference per entry, used only when customSqrLimits is set; it is
        /// compared to the plain difference, not its square.
        /// </summary>
        public float[] sqrLimits;
    }

    public TowTruckControls towTruckControls;

    public ControlValuesReq grabReq;
    public ControlValuesReq movingToTruckReq;
    public ControlValuesReq setToDefaultReq;
    public GameObject[] parkingButton;
    public GameObject[] commonControls;
    public GameObject[] AfterGrabControls;
    public GameObject[] FinalControls;

    public Transform cabinCamera;

    public bool useRope;
    public bool rotateOnRope;
    public float ropeSpeed;

    /// <summary>
    /// Captured in Start only when isCharge is false; btnChangeDrive uses it to reset the tower.
    /// </summary>
    private Vector3 bodyStartRotation;

    public bool alternateMode;
    public TruckModes AlternateTruckModes;
    public GrabableCar currentCar;
    public Transform hook;
    public Transform defaultHookPosition;
    public Transform carOnPlatformPosition;
    

    // GANGSTAR
    public GameObject CabinCamera;
    public Transform craneTower;
    private Vector3 arm1StartRotation;
    private Vector3 arm2StartRotation;
    public Transform arm1;
    public float minArm1Rotation = 30;
    public float maxArm1Rotation = 80;
    public float minArm2Rotation = 275;
    public float maxArm2Rotation = 305;
    public float armsAntiSensivity = 10;
    public float joystickAntiSensivity = 50;
    public GameObject charge;
    /// <summary>
    /// When set, input does not move the crane tower or arm, their start rotations are not
    /// captured, and Start leaves the magnet trigger as it is.
    /// </summary>
    public bool isCharge;
    public GameObject magnitTrigger;
    public Transform arrow;

    public State state;

    private void Start()
    {
        if(!isCharge)
        {
            magnitTrigger.SetActive(false);
            bodyStartRotation = craneTower.localRotation.eulerAngles;
            arm1StartRotation = arm1.localRotation.eulerAngles;
        }
        
        isChange = false;
        if (!rccCarController)
        {
            rccCarController = GetComponent<RCCCarControllerV2>();
        }
        if (!rb)
        {
            rb = rccCarController.GetComponent<Rigidbody>();
        }
    }

    void FixedUpdate ()
    {
        // The tower turns about its local z by input.x / joystickAntiSensivity * (2 + upgCrane)
        // degrees per physics step. With full input, the default 50 and no upgrade, that is 0.04
        // degrees.
        if (Mathf.Abs(GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.x) > 0.01f && !isCharge)
        {
            craneTower.localRotation = Quaternion.Euler(bodyStartRotation.x, bodyStartRotation.y, craneTower.localRotation.eulerAngles.z + GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.x / joystickAntiSensivity * (2 + GameController.Instance.upgCrane));
        }

        if (Mathf.Abs(GameController.Instance.holder_slider.value) > 0.01f && !isCharge)
        {
            // eulerAngles.x is read in the 0 to 360 range, then clamped. With the slider at 1 and
            // the default 10, the arm tilts 0.1 degrees per step and stays between 30 and 80.
            float temp = Mathf.Clamp(arm1.localRotation.eulerAngles.x + GameController.Instance.holder_slider.value / armsAntiSensivity, minArm1Rotation, maxArm1Rotation);
            arm1.localRotation = Quaternion.Euler(temp, arm1StartRotation.y, arm1StartRotation.z);
        }
    }

    void Update()
    {
        if (checkMeInUpdate) StateCheck();
        // The primary instance ticks the alternate here, since the alternate is set not to tick
        // itself.
        if (checkMeInUpdate && AlternateTruckModes) AlternateTruckModes.StateCheck();
        arrow.LookAt(GameController.Instance.tube.GetComponent<Transform>());
        if (!GameController.Instance.holder_slider_pressed)
        {
            // The slider eases back to zero once released; at 60 fps each frame removes about a
            // sixth of what remains.
            GameController.Instance.holder_slider.value = Mathf.Lerp(GameController.Instance.holder_slider.value, 0, 10 * Time.deltaTime);
        }
        // Set by the 2-second timer below, so the crane controls appear one frame after the
        // driving canvas is re-enabled.
        if (isLoading)
        {
            GameController.Instance.joyRotateCabin.SetActive(true);
            GameController.Instance.holderSlider.SetActive(true);
            isLoading = false;
        }

        if (isChange&&!isCharge)
        {
            timerChangeLengs += Time.deltaTime;
            if (timerChangeLengs >= 2f)
            {
                timerChangeLengs = 0;
                UIManager.Instance.RCCCanvas.enabled = true;
                isChange = false;
                isLoading = true;
            }
        }
    }

    /// <summary>
    /// Enters crane mode: brakes, hides the driving canvas, arms the magnet trigger and hides the
    /// current checkpoint's tube. Update's timer then finishes the switch.
    /// </summary>
    public void btnChangeMode()
    {
        rccCarController.Braking();
        isChange = true;
        UIManager.Instance.RCCCanvas.enabled = false;
        magnitTrigger.SetActive(true);
        GameController.Instance.checkPoints[GameController.Instance.idCheckPoint].GetComponentInChildren<CheckPoint>().tubeObj.SetActive(false);
    }

    /// <summary>
    /// Leaves crane mode by putting Lengs back to height 0 and the tower and arm back to the
    /// rotations captured in Start.
    /// </summary>
    public void btnChangeDrive()
    {
        if(!isCharge)
        {
            magnitTrigger.SetActive(false);
        }

        UIManager.Instance.RCCCanvas.enabled = true;

        Lengs.GetComponent<Transform>().position = new Vector3(Lengs.transform.position.x, 0, Lengs.transform.position.z);

        GameController.Instance.joyRotateCabin.SetActive(false);
        GameController.Instance.holderSlider.SetActive(false);

        craneTower.localRotation = Quaternion.Euler(bodyStartRotation);
        arm1.localRotation = Quaternion.Euler(arm1StartRotation);
    }

    

    #region UIBUTTONS

    /// <summary>
    /// The alternate instance runs the parking. Its BTN_StartParking clears its own alternateMode,
    /// while this one records that later buttons must be forwarded.
    /// </summary>
    public void BTN_AlternateParking()
    {
        AlternateTruckModes.BTN_StartParking();
        alternateMode = true;
        AlternateTruckModes.state = TruckModes.State.parking;
    }

    /// <summary>
    /// Needs currentCar from a parking trigger. The rigidbody goes kinematic so StateCheck can move
    /// the truck by transform while parking.
    /// </summary>
    public void BTN_StartParking()
    {
        currentCar.grabTime = Time.time;
        GameController.Instance.StartDelivery(currentCar);
        alternateMode = false;
        rb.isKinematic = true;
        state = State.parking;
        UIManager.Instance.RCCCanvas.enabled = false;
    }

    

    public void BTN_GrabTheCar()
    {
        if(alternateMode)
        {
            AlternateTruckModes.BTN_GrabTheCar();
            return;
        }

        // The car is parented to the truck before either grab method, so it moves with the truck.
        currentCar.transform.SetParent(transform);

        ActivateGOArray(commonControls, false);

        if (useRope)
        {
            // The hook is parented to the car, so it follows as BTN_Rope pulls the car to the
            // platform.
            hook.transform.position = currentCar.carTr.position;
            hook.transform.parent = currentCar.carTr;
            UIManager.Instance.ropeButton.SetActive(true);
            state = State.rope;
            // An alternate instance freezes the car's physics straight away.
            if (!checkMeInUpdate)
            {
             currentCar.carRb.isKinematic = true;
            }
           
        }
        else
        {
            // Legacy system: Gangstar
            state = State.movePlatform;
        }

        UIManager.Instance.grabCarButton.SetActive(false);
    }

    public void BTN_Rope()
    {
        if (alternateMode)
        {
            AlternateTruckModes.BTN_Rope();
            return;
        }
        // Each call moves the car ropeSpeed * deltaTime units straight toward the platform point.
        // StateCheck snaps it into place once it is within about 0.32 units.
        currentCar.carTr.position += (carOnPlatformPosition.position - currentCar.carTr.position).normalized * ropeSpeed * Time.deltaTime;

        if (rotateOnRope)
        {
            currentCar.carTr.rotation = Quaternion.Lerp(currentCar.carTr.rotation, carOnPlatformPosition.rotation, ropeSpeed * Time.deltaTime);
        }
    }

    public void BTN_Drive()
    {
        // There is no return here: the alternate drives, and then this instance also resets its
        // own controls and state.
        if (alternateMode)
        {
            AlternateTruckModes.BTN_Drive();
        }
        ActivateGOArray(commonControls, false);
        UIManager.Instance.RCCCanvas.enabled = true;
        rccCarController.enabled = true;
        rb.isKinematic = false;

        // A car on the platform means the trip to base. Its rigidbody is destroyed so it rides
        // only as a child of the platform.
        if (state == State.movePlatform || state == State.drivingToBase)
        {
            state = State.drivingToBase;
            
            if (currentCar && currentCar.carRb)
            {
            Destroy(currentCar.carRb);
            }
          
        }
        else
        {
            state = State.driving;
        }

  
        UIManager.Instance.driveButton.SetActive(false);
    }

    public void BTN_Unload()
    {
        // The alternate unloads its own car first, if it holds one.
        if (AlternateTruckModes && AlternateTruckModes.currentCar)
        {
            AlternateTruckModes.BTN_Unload();
        }
        if (hook)
        {
            hook.SetParent(defaultHookPosition);
            hook.transform.position = defaultHookPosition.transform.position;
        }

        // The delivery is reported and the map marker removed before the car's body object and its
        // GrabableCar object are destroyed.
        if (currentCar)
        {
            Debug.Log(currentCar);
            GameController.Instance.DeliverCar(currentCar);
            Map.Instance.Remove(currentCar.gameObject);
            Destroy(currentCar.carTr.gameObject);
            Destroy(currentCar.gameObject);
        }


        UIManager.Instance.unloadCarButton.SetActive(false);

        // Without a rope, the truck stays kinematic in unloading until the crane matches
        // setToDefaultReq. With a rope it can drive off at once.
        if (!useRope)
        {
              ActivateGOArray(commonControls, true);
            UIManager.Instance.RCCCanvas.enabled = false;
            state = State.unloading;
            rb.isKinematic = true;
        }

        else
        {
            state = State.driving;
        }
       

        isInsideParkingTrigger = false;
    }

    #endregion





    public void StateCheck()
    {
        switch (state)
        {
            case State.driving:

                if (isInsideParkingTrigger)
                {
                  
                    //making sure truck is aligned with parking spot to show 'parking' button
                    dotProduct = Vector3.Dot(rccCarController.transform.forward, goodPlace.forward);

                    // A dot of 0.96 is about 16 degrees between the truck's and the spot's forward
                    // directions; closer alignment shows the parking button.
                    if (dotProduct > 0.96f)
                    {
                        ActivateGOArray(parkingButton, true);
                    }

                    else
                    {
                        ActivateGOArray(parkingButton, false);
                    }
                }

                break;

            case State.parking:

             
                // A lerp with deltaTime covers a fixed share of the remaining gap each frame, so
                // it never lands exactly and needs the snap below.
                rccCarController.transform.position = Vector3.Lerp(rccCarController.transform.position, goodPlace.position, Time.deltaTime);
               
                rccCarController.transform.rotation = Quaternion.Slerp(rccCarController.transform.rotation, goodPlace.rotation, Time.deltaTime);

                // Within about 0.032 units the pose is snapped, the car's physics turned back on
                // and the spot's markers hidden before grabbing starts.
                if (Vector3.SqrMagnitude(rccCarController.transform.position - goodPlace.position) < 0.001f)
                {
                    rccCarController.transform.position = goodPlace.position;
                    rccCarController.transform.rotation = goodPlace.rotation;
                    ActivateGOArray(commonControls, true);
                    currentCar.carTr.GetComponent<Rigidbody>().isKinematic = false;
                    ActivateGOArray(currentCar.goodParkingPositions, false);
                    isInsideParkingTrigger = false;
                    state = State.tryingToGrab;
                }

                break;

            case State.tryingToGrab:


                if (CheckReqs(grabReq))
                {
                    UIManager.Instance.grabCarButton.SetActive(true);
                }
                else
                {
                    UIManager.Instance.grabCarButton.SetActive(false);
                }


                break;

            case State.rope:

                // Within about 0.32 units the car is snapped onto the platform, parented and
                // frozen, and the rope button is hidden.
                if (Vector3.SqrMagnitude(currentCar.carTr.position - carOnPlatformPosition.position) < 0.1f)
                {
                    UIManager.Instance.BTN_Rope_Up();
                    UIManager.Instance.ropeButton.SetActive(false);
                    currentCar.carTr.position = carOnPlatformPosition.position;
                    
                    if (rotateOnRope)
                    {
                        currentCar.carTr.rotation = carOnPlatformPosition.rotation;
                    }
                    currentCar.carTr.SetParent(carOnPlatformPosition);
                    currentCar.carRb.isKinematic = true;
                    ActivateGOArray(commonControls, true);
                    state = State.movePlatform;
                }

                break;

            case State.movePlatform:


                if (CheckReqs(movingToTruckReq))
                {
                    UIManager.Instance.driveButton.SetActive(true);
                }
                else
                {
                    UIManager.Instance.driveButton.SetActive(false);
                }

                break;

            case State.drivingToBase:

                if (isInsideUnloadTrigger)
                {
                    UIManager.Instance.unloadCarButton.SetActive(true);
                }
                else
                {
                    UIManager.Instance.unloadCarButton.SetActive(false);
                }
                break;

            case State.unloading:
                if (CheckReqs(setToDefaultReq))
                {
                    UIManager.Instance.driveButton.SetActive(true);
                }
                else
                {
                    UIManager.Instance.driveButton.SetActive(false);
                }
                break;
        }
    }


    /// <summary>
    /// Every element must be non-null; an empty array does nothing.
    /// </summary>
    void ActivateGOArray(GameObject[] arr, bool on)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].SetActive(on);
        }
    }



    /// <summary>
    /// Entry i passes when controlableParts[valueIndexes[i]].currentValue is within sqrLimits[i] of
    /// values[i], or within 0.01 without custom limits. values and sqrLimits must be at least as
    /// long as valueIndexes. For example, a current value of 0.50 against 0.52 fails the default
    /// tolerance. An empty valueIndexes passes.
    /// </summary>
    bool CheckReqs(ControlValuesReq cvq)
    {
        for (int i = 0; i < cvq.valueIndexes.Length; i++)
        {
            if (cvq.customSqrLimits)
            {
                if (Mathf.Abs(towTruckControls.controlableParts[cvq.valueIndexes[i]].currentValue - cvq.values[i]) > cvq.sqrLimits[i])
                {
                    return false;
                }
            }
            else
            {
                if (Mathf.Abs(towTruckControls.controlableParts[cvq.valueIndexes[i]].currentValue - cvq.values[i]) > 0.01f)
                {
                    return false;
                }
            }
        }
        return true;
    }

    
    void OnTriggerEnter(Collider other)
    {
       
        // Entering the unload zone zeroes joystick input, freezes the tow truck and switches to
        // crane mode. The flag for the unload button is set at the end of this method.
        if (other.CompareTag("UnloadHere"))
        {
            GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.x = 0;
            GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.y = 0;
            GameController.Instance.TowTruck.GetComponent<Rigidbody>().isKinematic = true;
            GameController.Instance.tube.SetActive(false);
            btnChangeMode();
        }

        if (other.CompareTag("UploadHere"))
        {
            GameController.Instance.TowTruck.GetComponent<Rigidbody>().isKinematic = true;
            GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.x = 0;
            GameController.Instance.joyRotateCabin.GetComponentInChildren<Joystick1>().input.y = 0;
            btnChangeMode();
        }

        if (other.CompareTag("Finish"))
        {
            GameController.Instance.Win();
        }

        // Only the primary takes GoodPosition spots. The car comes from the trigger's parent
        // unless one is already being carried to base.
        if (other.CompareTag("GoodPosition"))
        {
            if (checkMeInUpdate)
            {
                alternateMode = false;
                if (state != State.drivingToBase)
                {
                    currentCar = other.transform.parent.GetComponent<GrabableCar>();
                }

                goodPlace = other.transform;
                isInsideParkingTrigger = true;
            }
        }
        if (other.CompareTag("GoodPositionAlternate"))
        {
            // The primary only records that buttons should go to the alternate, which takes the
            // spot and the car itself.
            if (checkMeInUpdate)
                alternateMode = true;

            else
            {
                if (state != State.drivingToBase)
                {
                    currentCar = other.transform.parent.GetComponent<GrabableCar>();
                }

                goodPlace = other.transform;
                isInsideParkingTrigger = true;
            }
        }

        if (other.CompareTag("UnloadHere"))
        {
            isInsideUnloadTrigger = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving the spot while still driving drops the car, so parking needs the trigger to be
        // entered again.
        if (state == TruckModes.State.driving && other.transform == goodPlace)
        {
            currentCar = null;
        }

        // Mirrors the enter rules, so each instance clears only its own kind of spot.
        if ((other.CompareTag("GoodPosition") && checkMeInUpdate) || (other.CompareTag("GoodPositionAlternate") && !(checkMeInUpdate)))
        {
            isInsideParkingTrigger = false;
            ActivateGOArray(parkingButton, false);
        }

        if (other.CompareTag("UnloadHere"))
        {
            isInsideUnloadTrigger = false;
        }
    }


}
