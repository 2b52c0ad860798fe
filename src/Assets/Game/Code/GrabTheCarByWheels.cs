using UnityEngine;

public class GrabTheCarByWheels : MonoBehaviour
{
    public HingeJoint joint;
    public Rigidbody towTruckGrabRB;
    public Transform towTruckGrabTransform;



    // Use this for initialization
    void Start()
    {
        
    }

    void Grab()
    {
        joint.connectedBody = towTruckGrabRB;
    }

    void LerpMove()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            Grab();
        }
    }
}
