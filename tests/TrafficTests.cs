using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TrafficTests
{
    [Fact]
    public void ComparersPutTheNearestFirstAndEqualDistancesTie()
    {
        Transform At(float x) { var t = new GameObject("p").transform; t.position = new Vector3(x, 0, 0); return t; }
        var far = At(30); var near = At(-5); var middle = At(12);
        var places = new List<Transform> { far, near, middle };
        places.Sort(new DistanceComparer(Vector3.zero));
        Assert.Equal(new[] { near, middle, far }, places);
        Assert.Equal(0, new DistanceComparer(Vector3.zero).Compare(At(5), At(-5)));

        Waypoint Wp(float x) => At(x).gameObject.AddComponent<Waypoint>();
        var w1 = Wp(40); var w2 = Wp(2); var w3 = Wp(-10);
        var waypoints = new List<Waypoint> { w1, w2, w3 };
        waypoints.Sort(new WaypointsDistanceComparer(Vector3.zero));
        Assert.Equal(new[] { w2, w3, w1 }, waypoints);
        Assert.Equal(0, new WaypointsDistanceComparer(new Vector3(0, 0, 1)).Compare(Wp(3), Wp(-3)));
    }
}
