/*
 * Serves as a plain holder for the camera viewpoint transforms that CameraManager reads.
 */
using UnityEngine;

public class CameraPoints : MonoBehaviour
{
    public Transform[] points;
}
