/*
 * Teleports the object 5 units above the nearest waypoint whenever it drops below a fixed water
 * height. Waypoints are gathered once in Start, so later ones are ignored, and at least one must
 * exist.
 */
using UnityEngine;

public class RespawnFromUnderwater : MonoBehaviour {

    private Transform[] wps;
    private float WaterHeight = 43.5f;

	void Start () {
        WP[] worldWaypoints = FindObjectsOfType<WP>();

        wps = new Transform[worldWaypoints.Length];
        for (int i = 0; i < worldWaypoints.Length; i++)
        {
            wps[i] = worldWaypoints[i].transform;
        }
    }

	void Update () {
        if (transform.position.y < WaterHeight)
        {
            RespawnAtNearestWP();
        }
    }

    void RespawnAtNearestWP()
    {
        int nearestIndex = 0;
        // Compares squared distances, which keep the same order without a square root.
        float bestSqrDist = float.MaxValue;
        float sqrDist;
        for (int i = 0; i < wps.Length; i++)
        {
            sqrDist = (transform.position - wps[i].position).sqrMagnitude;
            if (sqrDist < bestSqrDist)
            {
                bestSqrDist = sqrDist;
                nearestIndex = i;
            }
        }
        transform.position = wps[nearestIndex].position + Vector3.up * 5;
    }
}
