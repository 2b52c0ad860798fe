/*
 * Links waypoints into a graph through the neighbours array and picks a random next stop from it.
 * Editor gizmos show each node and its links.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {
    public Waypoint[] neighbours;
    /// <summary>
    /// Returns null when there are no neighbours. Random.Range with integers excludes the upper
    /// bound, so every index from 0 to Length−1 can be picked.
    /// </summary>
    public Waypoint GetRandomNeighbor()
    {
        if (neighbours.Length <= 0)
            return null;
        else
            return neighbours[Random.Range(0, neighbours.Length)];
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, 2f);
        foreach (Waypoint wp in neighbours)
            Debug.DrawLine(transform.position, wp.transform.position, Color.green);
    }
}
