/*
 * Sets the editor gizmo color to red when the scene view draws gizmos.
 */
using UnityEngine;

public class HumanWaypoint : MonoBehaviour {
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
    }
}
