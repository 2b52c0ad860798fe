/*
 * Spins this transform about X to follow the wheel collider.
 */
using UnityEngine;

public class WheelRotator : MonoBehaviour
{
    public WheelCollider wheelCollider;
    public float multiplier = 1;

    void Update()
    {
        // rpm / 60 * 360 gives degrees per second, so 60 rpm is 360°/s, scaled by the frame time.
        transform.Rotate(wheelCollider.rpm / 60 * 360 * Time.deltaTime * multiplier, 0, 0);
    }
}
