/*
 * Two comparers sort Transforms or Waypoints by squared distance from a point fixed at
 * construction, nearest first, for example with List.Sort.
 */
using System.Collections.Generic;
using UnityEngine;

public class DistanceComparer : IComparer<Transform>
{
    private Vector3 position;

    public DistanceComparer(Vector3 pos)
    {
        position = pos;
    }

    public int Compare(Transform x, Transform y)
    {
        float sqrX = Vector3.SqrMagnitude(x.position - position);
        float sqrY = Vector3.SqrMagnitude(y.position - position);
        // Squared distances keep the same order as distances because both are non-negative.
        // Differences below Mathf.Epsilon count as a tie; for example, distances 2 and 3 give 4
        // and 9, so the result is -1.
        if (Mathf.Abs(sqrX - sqrY) < Mathf.Epsilon)
            return 0;
        return sqrX < sqrY ? -1 : 1;
    }
}

public class WaypointsDistanceComparer : IComparer<Waypoint>
{
    private Vector3 position;

    public WaypointsDistanceComparer(Vector3 pos)
    {
        position = pos;
    }

    public int Compare(Waypoint x, Waypoint y)
    {
        float sqrX = Vector3.SqrMagnitude(x.transform.position - position);
        float sqrY = Vector3.SqrMagnitude(y.transform.position - position);
        if (Mathf.Abs(sqrX - sqrY) < Mathf.Epsilon)
            return 0;
        return sqrX < sqrY ? -1 : 1;
    }
}
