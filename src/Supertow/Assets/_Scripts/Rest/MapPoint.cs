/*
 * Each frame pins the rotation to fixed X and Z angles. Y is fixed too when isYStatic is set, and
 * otherwise the current yaw is kept.
 */
using UnityEngine;

public class MapPoint : MonoBehaviour
{
    [SerializeField]
    private float staticX = 0f;
    [SerializeField]
    private float staticY = 0f;
    [SerializeField]
    private float staticZ = 0f;

    [SerializeField]
    private bool isYStatic = false;

    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.Euler(staticX, isYStatic ? staticY : transform.rotation.eulerAngles.y, staticZ);
    }
}
