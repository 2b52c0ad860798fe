/*
 * Covers traffic: the two distance comparers and TrafficManager's spawning and culling around the
 * player. It also covers CarController AI driving, HumanController pedestrians, and navmesh bots
 * run by Car and Traffic. Tests move the tow truck with the move command to shift where things
 * spawn or vanish. The assembly attribute turns off parallel test runs, because every test drives
 * the same static Game harness, singletons and Application settings.
 */
using System.Collections.Generic;
using System.Linq;
using Controllers;
using Managers;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TrafficTests
{
    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Queries the scene again on every read, so it reflects spawns and removals since the last
    /// command.
    /// </summary>
    static CarController[] Cars => Object.FindObjectsOfType<CarController>();

    [Fact]
    public void ComparersPutTheNearestFirstAndEqualDistancesTie()
    {
        Transform At(float x) { var t = new GameObject("p").transform; t.position = new Vector3(x, 0, 0); return t; }
        var far = At(30); var near = At(-5); var middle = At(12);
        var places = new List<Transform> { far, near, middle };
        // The sort is ascending by distance from the origin: -5 (distance 5), then 12, then 30.
        // Points at 5 and -5 compare equal.
        places.Sort(new DistanceComparer(Vector3.zero));
        Assert.Equal(new[] { near, middle, far }, places);
        Assert.Equal(0, new DistanceComparer(Vector3.zero).Compare(At(5), At(-5)));

        Waypoint Wp(float x) => At(x).gameObject.AddComponent<Waypoint>();
        var w1 = Wp(40); var w2 = Wp(2); var w3 = Wp(-10);
        var waypoints = new List<Waypoint> { w1, w2, w3 };
        // Waypoints sort as 2, -10, 40. From (0, 0, 1), the points at x 3 and x -3 are both
        // sqrt(10) away, so they tie.
        waypoints.Sort(new WaypointsDistanceComparer(Vector3.zero));
        Assert.Equal(new[] { w2, w3, w1 }, waypoints);
        Assert.Equal(0, new WaypointsDistanceComparer(new Vector3(0, 0, 1)).Compare(Wp(3), Wp(-3)));
    }

    [Fact]
    public void CarsSpawnInTheRingWhereNothingStandsAndFarOnesAreRemoved()
    {
        Game.Level();
        // After 3 s there are three driven cars, five cars in all and two pedestrians.
        Game.Run("wait 3");
        var moving = Cars.Where(c => TrafficManager.Instance.IsHumanInCar(c)).ToArray();
        Assert.Equal(3, moving.Length);
        Assert.Equal(5, Cars.Length);
        Assert.Equal(2, Object.FindObjectsOfType<HumanController>().Length);

        // With the truck 1000 units away, every car is culled within 3.1 s.
        Game.Run("move TowTruck 1000 0 0", "wait 3.1");
        Assert.Empty(Cars);
        foreach (var i in new[] { 2, 3, 6 })
        {
            // Boxes on the Car layer at waypoints 2, 3 and 6 occupy those spawn points. When the
            // truck comes back, a single driven car spawns, placed one unit above Waypoint5.
            var blocker = new GameObject("Blocker", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Car") };
            blocker.transform.position = Find("Waypoint" + i).transform.position;
        }
        Game.Run("move TowTruck 0 0 -100", "wait 6");
        var car = Assert.Single(Cars, c => TrafficManager.Instance.IsHumanInCar(c));
        Assert.Equal(Find("Waypoint5").transform.position + Vector3.up, car.transform.position);
    }

    [Fact]
    public void AnAiCarSteersToItsWaypointAndSlowsInTurnsBrakeZonesAndDanger()
    {
        Game.Level();
        Game.Run("wait 1.1");
        var car = Cars.First(c => TrafficManager.Instance.IsHumanInCar(c));
        var rcc = car.GetComponent<RCCCarControllerV2>();
        var body = car.GetComponent<Rigidbody>();
        var target = Find("Waypoint0").GetComponent<Waypoint>();
        // The car is set 200 units behind the origin, facing +z, and given Waypoint0 as its AI
        // target.
        car.transform.position = new Vector3(0, 1, -200);
        car.transform.rotation = Quaternion.identity;
        car.EnableAi(true, target);
        Game.Run("wait 1");
        // Sets the forward speed, clears the rear-left brake, runs the given command and reports
        // whether the AI braked again.
        bool Braking(float speed, string then = "wait 0.02")
        {
            body.velocity = new Vector3(0, 0, speed);
            rcc.RearLeftWheelCollider.brakeTorque = 0;
            Game.Run(then);
            return rcc.RearLeftWheelCollider.brakeTorque > 0;
        }
        // On a straight, 12 gets motor torque and no brake, but 20 brakes.
        Assert.False(Braking(12));
        Assert.True(rcc.RearLeftWheelCollider.motorTorque > 0);
        Assert.True(Braking(20));

        // Inside BrakeZone, 12 already brakes; after leaving it, 12 does not.
        Game.Run("enter " + car.name + " BrakeZone");
        Assert.True(Braking(12));
        Game.Run("exit " + car.name + " BrakeZone");
        Assert.False(Braking(12));

        // Turned 90 degrees from the target, the car brakes even at 5 and steers -30 degrees.
        // Facing the target at 2, it does not brake.
        car.transform.rotation = Quaternion.Euler(0, 90, 0);
        Assert.True(Braking(5, "wait 1"));
        Assert.Equal(-30f, rcc.FrontLeftWheelCollider.steerAngle, 1);
        car.transform.rotation = Quaternion.identity;
        Assert.False(Braking(2, "wait 0.5"));

        // An obstacle 20 units ahead makes it brake at 12. At 6 units ahead the torque equals
        // rcc.brake.
        var obstacle = new GameObject("Obstacle", typeof(BoxCollider));
        obstacle.transform.position = new Vector3(0, 1, -180);
        Assert.True(Braking(12, "wait 1.1"));
        obstacle.transform.position = new Vector3(0, 1, -194);
        Braking(12, "wait 1.1");
        Assert.Equal(rcc.brake, rcc.RearLeftWheelCollider.brakeTorque);

        // Reaching its waypoint advances the private currentWaypoint to that waypoint's first
        // neighbour.
        Game.Run("enter " + car.name + " Waypoint0");
        Assert.Same(target.neighbours[0], Game.Private<Waypoint>(car, "currentWaypoint"));

        obstacle.SetActive(false);
        // With the obstacle off and the car at 45 degrees toward Waypoint4, it neither brakes at 5
        // nor keeps zero motor torque.
        car.transform.position = new Vector3(-100, 1, -200);
        car.transform.rotation = Quaternion.Euler(0, 45, 0);
        car.EnableAi(true, Find("Waypoint4").GetComponent<Waypoint>());
        rcc.RearLeftWheelCollider.motorTorque = 0;
        Assert.False(Braking(5, "wait 1.1"));
        Assert.True(rcc.RearLeftWheelCollider.motorTorque > 0);
    }

    [Fact]
    public void CarsCanBeActivatedHitParkedAndParkedOnesHoldTheirBrakes()
    {
        Game.Level();
        var car = Cars.First(c => TrafficManager.Instance.IsHumanInCar(c));
        var rcc = car.GetComponent<RCCCarControllerV2>();
        // Parking removes the driver, and with AI off the car holds 1000 brake torque.
        TrafficManager.Instance.MakeCarParked(car);
        Assert.False(TrafficManager.Instance.IsHumanInCar(car));
        car.EnableAi(false, null);
        Game.Run("wait 0.02");
        Assert.Equal(1000f, rcc.RearRightWheelCollider.brakeTorque);

        // Activate toggles player control, the controller and the engine together. Hit with its
        // third argument true sets the body velocity to the given vector.
        car.Activate(true);
        Assert.True(car.IsPlayerControlling && rcc.enabled && rcc.engineRunning);
        car.Activate(false);
        Assert.False(car.IsPlayerControlling || rcc.enabled || rcc.engineRunning);
        car.Hit(10, new Vector3(3, 0, 0), true);
        Assert.Equal(new Vector3(3, 0, 0), car.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void PedestriansWalkBetweenWaypointsTakeFrightAndDieByTheBlowsDirection()
    {
        Game.Level();
        TrafficManager.Instance.SpawnDeadHuman(new Vector3(0, 0, 200), Quaternion.identity);
        Game.Run("wait 0.1");
        // The walker is taken as the one pedestrian beyond z 150. It has a path, faces -z and
        // feeds its agent speed to the animator. A DeathHappened message raises that speed to 5.
        var walker = Object.FindObjectsOfType<HumanController>().Single(h => h.transform.position.z > 150);
        var nav = walker.GetComponent<NavMeshAgent>();
        Assert.True(nav.hasPath);
        Assert.True(walker.transform.forward.z < 0);
        Assert.Equal(nav.speed, walker.GetComponent<Animator>().GetFloat("Speed"), 3);
        walker.gameObject.SendMessage("DeathHappened");
        Game.Run("wait 0.02");
        Assert.Equal(5f, nav.speed);

        // Game.Private reads the agent's private destination. Placing the walker on it makes it
        // pick another one.
        var reached = Game.Private<Vector3?>(nav, "destination").Value;
        walker.transform.position = reached;
        Game.Run("wait 0.02");
        var next = Game.Private<Vector3?>(nav, "destination").Value;
        Assert.NotEqual(reached, next);
        // One unit short of the next point, on the side it came from, still counts as arrival, and
        // the destination changes within 1 s.
        walker.transform.position = next + (reached - next).normalized;
        Game.Run("wait 1");
        Assert.NotEqual(next, Game.Private<Vector3?>(nav, "destination").Value);

        // Facing +x, a blow along +x gives DeathForward and a blow along -x gives DeathBackward. A
        // blow of (0, 0, 5) gives DeathBackwardHard and turns the walker to face -z with the agent
        // off. It becomes kinematic without a collider after 10 s and is destroyed about 3 s
        // later.
        walker.transform.rotation = Quaternion.Euler(0, 90, 0);
        var animator = walker.GetComponent<Animator>();
        walker.Hit(1, new Vector3(1, 0, 0), false);
        Assert.True(animator.GetBool("DeathForward"));
        walker.Hit(1, new Vector3(-1, 0, 0), false);
        Assert.True(animator.GetBool("DeathBackward"));
        walker.Hit(1, new Vector3(0, 0, 5), false);
        Assert.True(animator.GetBool("DeathBackwardHard"));
        Assert.Equal(new Vector3(0, 0, -1), walker.transform.forward);
        Assert.False(nav.enabled);
        Game.Run("wait 10.1");
        Assert.True(walker.GetComponent<Rigidbody>().isKinematic);
        Assert.False(walker.GetComponent<BoxCollider>().enabled);
        Game.Run("wait 3.1");
        Assert.False(walker);
    }

    [Fact]
    public void BotsFollowTheirWaypointsSlowInBrakeZonesAndComeBackNearTheCamera()
    {
        Game.Level();
        var bot = Find("CarBot");
        var agent = bot.GetComponent<NavMeshAgent>();
        Game.Run("wait 0.5");
        // The bot runs at 8 with acceleration 40 toward WP1. A BrakeZone halves the speed to 4,
        // and leaving it restores 8.
        Assert.Equal(8f, agent.speed);
        Assert.Equal(40f, agent.acceleration);
        Assert.Equal("WP1", bot.GetComponent<Car>().current_wp.name);
        Game.Run("enter CarBot BrakeZone", "wait 0.4");
        Assert.Equal(4f, agent.speed);
        Game.Run("exit CarBot BrakeZone", "wait 0.4");
        Assert.Equal(8f, agent.speed);

        // A bot placed far off its route is put back 5 units above WP0 on the next frame.
        bot.transform.position = new Vector3(10, 30, 120);
        Game.Run("wait 0.02");
        Assert.True(Vector3.Distance(Find("WP0").transform.position + Vector3.up * 5, bot.transform.position) < 0.5f);

        var criminal = Object.Instantiate(Object.FindObjectOfType<Traffic>().CriminalPrefab[0]);
        criminal.GetComponent<Car>().botType = Car.BotType.Criminal;
        Game.Run("wait 0.5");
        // Once its botType is Criminal, a criminal prefab's agent runs at 20.
        Assert.Equal(20f, criminal.GetComponent<NavMeshAgent>().speed);

        // With the truck 800 away, CarBot is removed and a spawn failure is logged. Back near the
        // camera, a civil bot appears between sqrt(4000) ≈ 63 and sqrt(50000) ≈ 224 units away on
        // the ground plane. It has no CriminalStats and carries the CanDamage tag.
        string output = Game.Run("move TowTruck 800 0 0", "wait 0.5");
        Assert.Contains("Can't spawn car", output);
        Assert.Null(Find("CarBot"));
        Game.Run("move TowTruck 0 0 0", "wait 1.5");
        var civil = Find("CarBotCivil");
        var camera = Camera.main.transform;
        var offset = civil.transform.position - camera.position;
        Assert.InRange(new Vector2(offset.x, offset.z).sqrMagnitude, 4000f, 50000f);
        Assert.Null(civil.GetComponent<CriminalStats>());
        Assert.Equal("CanDamage", civil.tag);
    }
}
