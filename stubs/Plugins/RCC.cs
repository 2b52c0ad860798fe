// Stand-in for Realistic Car Controller V2 (RCCCarControllerV2, RCCCarCamera, RCCUIController):
// the members the game calls, with no driving physics; the host moves vehicles.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public enum WheelType { FWD, RWD, AWD }
    public WheelType _wheelTypeChoise = WheelType.RWD;

    public WheelCollider FrontLeftWheelCollider, FrontRightWheelCollider, RearLeftWheelCollider, RearRightWheelCollider;
    public Transform FrontLeftWheelTransform, FrontRightWheelTransform, RearLeftWheelTransform, RearRightWheelTransform;

    public float maxspeed = 70f;
    public float speed;
    public float engineTorque = 2500f;
    public float brake = 2500f;
    public bool engineRunning = true;

    public void Braking()
    {
        foreach (var wheel in new[] { FrontLeftWheelCollider, FrontRightWheelCollider, RearLeftWheelCollider, RearRightWheelCollider })
            if (wheel) wheel.brakeTorque = brake;
    }

    /// <summary>Sets the car upright where it stands.</summary>
    public void ResetCar()
    {
        transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
        var body = GetComponent<Rigidbody>();
        if (body) body.velocity = Vector3.zero;
    }

    public void KillOrStartEngine()
    {
        engineRunning = !engineRunning;
    }
}

/// <summary>Follows playerCar from behind at height, looking at it.</summary>
public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float distance = 6f;
    public float height = 2f;

    void LateUpdate()
    {
        if (!playerCar) return;
        transform.position = playerCar.position - playerCar.forward * distance + Vector3.up * height;
        transform.LookAt(playerCar);
    }
}

public class RCCUIController : MonoBehaviour
{
    public float input;
    public bool pressing;
}
