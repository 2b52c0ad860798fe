/*
 * Switches the camera between RCCCarCamera's smooth follow and a set of fixed viewpoints taken
 * from a CameraPoints component. The player's vehicle comes from GameController at Start, and
 * Update picks the tow truck's or the container ship's points each frame depending on isCar.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    private Transform tr;
    private RCCCarCamera rccCarCamera;
    private CameraPoints cameraPoints;

    private int SelectedVehicle = 0;
    private int CurCamIndex = 0;

    private bool isSmoothFollow = true;

    public bool isCar;

    // Use this for initialization
    void Start()
    {
        tr = transform;
        rccCarCamera = GetComponent<RCCCarCamera>();
        rccCarCamera.playerCar = GameController.Instance.TowTruck.transform;
        cameraPoints = GameController.Instance.TowTruck.GetComponent<CameraPoints>();
    }

    /// <summary>
    /// Advances to the next viewpoint and wraps to 0. With 3 points the index goes 0→1→2→0. Index 0
    /// turns smooth follow back on; every other index turns it off and leaves the camera to Update.
    /// </summary>
    public void BTN_ChangeCamera()
    {
        CurCamIndex++;
        if (CurCamIndex >= cameraPoints.points.Length)
            CurCamIndex = 0;

        if (CurCamIndex == 0)
            isSmoothFollow = true;
        else
            isSmoothFollow = false;

        rccCarCamera.enabled = isSmoothFollow;
    }

    void Update()
    {
        if (isCar)
        {
            // Fetched again every frame, so changing isCar switches the set of points without a
            // restart.
            cameraPoints = GameController.Instance.ContainerShip.GetComponent<CameraPoints>();
        }
        else
        {
            cameraPoints = GameController.Instance.TowTruck.GetComponent<CameraPoints>();
        }
        if (!isSmoothFollow)
        {
            // Moves part of the remaining distance each frame, at a rate of deltaTime × 2. At 60
            // fps that is about 3% per frame, so the camera eases in rather than snapping.
            tr.position = Vector3.Lerp(tr.position, cameraPoints.points[CurCamIndex].position, Time.deltaTime * 2);
            tr.rotation = Quaternion.Lerp(tr.rotation, cameraPoints.points[CurCamIndex].rotation, Time.deltaTime * 2);
        }
    }
}
