/*
 * Holds a list of following transforms and an array of preceding ones; its editor gizmo pass only
 * sets the color for each non-null next link.
 */
using System.Collections.Generic;
using UnityEngine;

public class WP : MonoBehaviour
{
    public List<Transform> next_wps;
    public Transform[] prev_wps;

    void OnDrawGizmos()
    {
        foreach (Transform next in next_wps)
        {
            if (next != null)
            {
                Gizmos.color = Color.green;
            }
        }
    }
}
