/*
 * Builds the level scene in code as one flat sequence of steps run by Build. The static Scenery
 * helpers create every object. A GameController receives arrays of objects for three junkyard
 * sites, dumps, checkpoints, the tow truck's body parts and the HUD. The tow truck and the crane
 * each get their own TowTruckControls parts and a TruckModes, whose requirements refer to those
 * parts by index. The order of steps matters in places: the truck's modes must exist before the
 * crane's modes link to them, and the crushers and crashed car must exist before the map marks are
 * made from them. Buttons name the method they call on a target by string, and some wire extra
 * calls that show or hide other objects.
 */
using System.Linq;
using Controllers;
using Managers;
using UnityEngine;
using UnityEngine.UI;
using static Scenery;

// Scene 1: the level. The junkyard's three sites (parking, crane, crusher), the dumps, the tow truck,
// the crane and the HUD, named as the scripts find them.
public static class GameScene
{
    /// <summary>
    /// Site centres 60 units from the origin. Build's per-site loop indexes all seven length-3
    /// arrays with the same i. For each site it offsets the crane position by (+10, +10), the
    /// crusher by (+10, -10) and the truck position by (0, -20) on x and z.
    /// </summary>
    static readonly Vector3[] Sites = { new Vector3(60, 0, 0), new Vector3(0, 0, 60), new Vector3(-60, 0, 0) };

    /// <summary>
    /// Makes a car template tagged "Container" with its collider disabled and a kinematic body, and
    /// returns it as a prefab. Build maps MenuScene.CarNames through this, so gc.cars has one
    /// prefab per name, in the same order.
    /// </summary>
    static GameObject CarPrefab(string name)
    {
        var car = Obj(name, tag: "Container");
        car.Add<BoxCollider>(c => c.enabled = false);
        car.Add<Rigidbody>(r => r.isKinematic = true);
        car.Add<MeshRenderer>();
        car.Add<CarCrasher>();
        return Prefab(car);
    }

    /// <summary>
    /// Three camera anchors in the vehicle's local space: behind at full height, in the cabin at
    /// half height, and to the side. For height 4 they sit at (0,4,-8), (0,2,1) and (8,4,0).
    /// </summary>
    static void CameraPoints(GameObject vehicle, float height)
    {
        vehicle.Add<CameraPoints>(p => p.points = new[]
        {
            Obj("CameraBehind", vehicle.transform, 0, height, -8).transform,
            Obj("CameraCabin", vehicle.transform, 0, height / 2, 1).transform,
            Obj("CameraSide", vehicle.transform, 8, height, 0).transform,
        });
    }

    /// <summary>
    /// A requirement with zero-length index, value and limit arrays, so its fields hold empty
    /// arrays rather than staying unset.
    /// </summary>
    static TruckModes.ControlValuesReq NoReq() =>
        new TruckModes.ControlValuesReq { valueIndexes = new int[0], values = new float[0], sqrLimits = new float[0] };

    /// <summary>A vehicle's crane (tower, arm, magnet) and its TruckModes.</summary>
    static TruckModes Modes(GameObject vehicle, string tower, string arm, string magnet, GameObject rccCanvas, TowTruckControls controls)
    {
        // Chains tower, arm and magnet, each parented to the one before it, so turning the tower
        // carries the arm and the magnet. The tower sits 3 above the vehicle, the arm 2 above the
        // tower tilted 45° about x, and the magnet 10 along the arm's local z.
        var t = Obj(tower, vehicle.transform, 0, 3, 0);
        t.Add<MeshRenderer>();
        var a = Obj(arm, t.transform, 0, 2, 0);
        a.transform.localRotation = Quaternion.Euler(45, 0, 0);
        a.Add<MeshRenderer>();
        var m = Obj(magnet, a.transform, 0, 0, 10);
        m.Add<BoxCollider>();
        return vehicle.Add<TruckModes>(x =>
        {
            x.rccCarController = vehicle.GetComponent<RCCCarControllerV2>();
            x.rcCanvas = rccCanvas;
            x.towTruckControls = controls;
            x.craneTower = t.transform;
            x.arm1 = a.transform;
            x.magnitTrigger = m;
            // These names are built from the tower name, so the truck ("TruckCrane…") and the
            // crane ("CraneTower…") get distinct objects.
            x.Lengs = Obj(tower + "Lengs", vehicle.transform);
            x.arrow = Obj(tower + "Arrow", vehicle.transform, 0, 6, 0).transform;
            // All three requirements start empty. Build then overwrites the ones it needs for each
            // vehicle.
            x.grabReq = NoReq();
            x.movingToTruckReq = NoReq();
            x.setToDefaultReq = NoReq();
            // The chained assignment gives all four fields the same empty array. Build later
            // replaces parkingButton and commonControls for both vehicles.
            x.parkingButton = x.commonControls = x.AfterGrabControls = x.FinalControls = new GameObject[0];
        });
    }

    /// <summary>
    /// Creates the visible part and two limit objects, name+"A" and name+"B", under the same
    /// parent. When rotation is true, a and b are Euler angles; otherwise they are local positions.
    /// A copyFrom below zero means no copying, and copyValueFrom then falls back to 0. For example,
    /// PlatformRail's copyFrom 1 gives copyValue true and copyValueFrom 1, the Platform's index in
    /// the crane's list.
    /// </summary>
    static TowTruckControls.ControlablePart Part(string name, Transform parent, string axis, bool rotation, Vector3 a, Vector3 b,
        int[] dependsOn = null, float[] dependValues = null, int copyFrom = -1)
    {
        var part = Obj(name, parent);
        part.Add<MeshRenderer>();
        Transform limitA = Obj(name + "A", parent).transform, limitB = Obj(name + "B", parent).transform;
        if (rotation) { limitA.localRotation = Quaternion.Euler(a); limitB.localRotation = Quaternion.Euler(b); }
        else { limitA.localPosition = a; limitB.localPosition = b; }
        return new TowTruckControls.ControlablePart
        {
            name = name, axis = axis, part = part.transform, limitA = limitA, limitB = limitB, isRotation = rotation,
            speedMultiplier = 0.5f, copyValue = copyFrom >= 0, copyValueFrom = copyFrom < 0 ? 0 : copyFrom,
            dependsOn = dependsOn ?? new int[0], dependValues = dependValues ?? new float[0],
        };
    }

    /// <summary>
    /// customSqrLimits is true only when limits are passed. The crane's movingToTruckReq passes
    /// {0.05, 0.05}, so it is true; every grabReq passes none, so it is false and sqrLimits is
    /// empty.
    /// </summary>
    static TruckModes.ControlValuesReq Req(int[] indexes, float[] values, float[] limits = null) => new TruckModes.ControlValuesReq
        { valueIndexes = indexes, values = values, customSqrLimits = limits != null, sqrLimits = limits ?? new float[0] };

    /// <summary>
    /// A root at (x, 0, z) holds the wreck, which has a box collider, a kinematic body and a hinge
    /// joint. The root also holds two triggers given offsets (0, 10) and (0, -10); the second is
    /// turned 180°. Both triggers form the single parking-position group on GrabableCar. Build uses
    /// this once for the car in the scene and once for a prefab template built at the origin.
    /// </summary>
    static GameObject CrashedCar(float x, float z)
    {
        var root = Obj("CrashedCar", null, x, 0, z);
        var wreck = Obj("Wreck", root.transform);
        wreck.Add<BoxCollider>(c => c.size = new Vector3(2, 2, 4));
        wreck.Add<MeshRenderer>();
        var body = wreck.Add<Rigidbody>(r => r.isKinematic = true);
        wreck.Add<HingeJoint>();
        var good = Trigger("GoodPosition", "GoodPosition", 0, 10, root.transform);
        var alternate = Trigger("GoodPositionAlternate", "GoodPositionAlternate", 0, -10, root.transform);
        alternate.transform.localRotation = Quaternion.Euler(0, 180, 0);
        root.Add<GrabableCar>(g =>
        {
            g.carTr = wreck.transform;
            g.carRb = body;
            g.parkingPositions = new[] { new GrabableCar.ParkingPositions { positions = new[] { good, alternate } } };
        });
        return root;
    }

    static Vector3 OnRing(int i, int count, float radius, float y = 0, float turn = 0)
    {
        // The angle in degrees is 360·i/count plus turn. The sin/cos order measures it from +z
        // toward +x. For i=2, count=8 and radius 100 the angle is 90°, giving (100, y, 0).
        float a = (360f * i / count + turn) * Mathf.Deg2Rad;
        return new Vector3(radius * (float)System.Math.Sin(a), y, radius * (float)System.Math.Cos(a));
    }

    static GameObject[] Ring(string name, int count, float radius, float y = 0, float turn = 0, Transform parent = null)
    {
        // Each trigger is named name+i and shares the tag name. Trigger is only given x and z, so
        // the localPosition assignment is what lifts ring members to height y (the WP ring uses
        // y=50). With no parent, local and world positions coincide.
        return Enumerable.Range(0, count).Select(i =>
        {
            var p = OnRing(i, count, radius, y, turn);
            var go = Trigger(name + i, name, p.x, p.z, parent, size: 4);
            go.transform.localPosition = p;
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
            return go;
        }).ToArray();
    }

    static GameObject TrafficCar()
    {
        // A traffic-car prefab wired for the RCC controller: four wheel colliders, their model
        // transforms, a COM child and an exhaust handed to CarController through Set by field
        // name.
        var car = Obj("TrafficCar");
        car.layer = LayerMask.NameToLayer("Car");
        car.Add<BoxCollider>(c => c.size = new Vector3(2, 2, 4));
        car.Add<MeshRenderer>();
        car.Add<Rigidbody>();
        var rcc = car.Add<RCCCarControllerV2>();
        // Makes a name+"Mount" at (x, 0, z) with a child holding the WheelCollider, and returns
        // the collider. Left wheels use x=-1 and front wheels z=1.5.
        WheelCollider Wheel(string name, float x, float z) => Obj(name, Obj(name + "Mount", car.transform, x, 0, z).transform).Add<WheelCollider>();
        rcc.FrontLeftWheelCollider = Wheel("FrontLeftWheel", -1, 1.5f);
        rcc.FrontRightWheelCollider = Wheel("FrontRightWheel", 1, 1.5f);
        rcc.RearLeftWheelCollider = Wheel("RearLeftWheel", -1, -1.5f);
        rcc.RearRightWheelCollider = Wheel("RearRightWheel", 1, -1.5f);
        var models = Obj("WheelModels", car.transform);
        rcc.FrontLeftWheelTransform = Obj("FrontLeftModel", models.transform).transform;
        rcc.FrontRightWheelTransform = Obj("FrontRightModel", models.transform).transform;
        rcc.RearLeftWheelTransform = Obj("RearLeftModel", models.transform).transform;
        rcc.RearRightWheelTransform = Obj("RearRightModel", models.transform).transform;
        Obj("COM", car.transform, 0, 0.3f, 0);
        var exhaust = Obj("Exhaust", car.transform, 0, 0.5f, -2);
        car.Add<CarController>(c => Set(c, "exhaust", exhaust));
        return Prefab(car);
    }

    static GameObject Bot(Transform waypoint)
    {
        // The sixth argument tags the bot "CanDamage". It spawns at the waypoint's world position,
        // and Car.current_wp starts at that same waypoint. Build calls this twice: once for a live
        // bot and once for the Traffic prefab.
        var bot = Obj("CarBot", null, waypoint.position.x, waypoint.position.y, waypoint.position.z, "CanDamage");
        bot.Add<BoxCollider>(c => c.size = new Vector3(2, 2, 4));
        bot.Add<MeshRenderer>();
        bot.Add<UnityEngine.AI.NavMeshAgent>();
        bot.Add<Car>(c => c.current_wp = waypoint);
        bot.Add<CriminalStats>(c => c.MyTube = Obj("BotTube", bot.transform, 0, 3, 0));
        bot.Add<RespawnFromUnderwater>();
        return bot;
    }

    /// <summary>
    /// Steps run in dependency order: controller and canvases, world sites, truck, crane, cargo and
    /// crashed cars, traffic, then the HUD and camera. Later steps read objects made by earlier
    /// ones, such as truckModes, crashedCar and gc.crashers.
    /// </summary>
    public static void Build()
    {
        NewCanvas();
        var gc = Obj("GAME_CONTROLLER").Add<GameController>();
        gc.cars = MenuScene.CarNames.Select(CarPrefab).ToArray();
        var rccCanvas = Ui("RCCCanvas");
        rccCanvas.Add<Canvas>();
        // Registering the canvas in Host.Panels makes Host.Show print its name in brackets.
        Host.Panels.Add(rccCanvas);
        var rccUi = Ui("RCCController", rccCanvas.transform).Add<RCCUIController>();
        gc.RccCanvas = rccCanvas;

        // the world
        gc.startPosition = new[] { Obj("Start0"), Obj("Start1", null, 0, 0, -20), Obj("Start2", null, -20, 0, 0) };
        // Seven parallel per-site arrays, all filled by the loop below with index i matching
        // Sites[i].
        gc.parking = new GameObject[3];
        gc.cranePositions = new GameObject[3];
        gc.crashers = new GameObject[3];
        gc.autoTriggers = new GameObject[3];
        gc.particles = new GameObject[3];
        gc.dust = new GameObject[3];
        gc.truckPositions = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            Vector3 s = Sites[i];
            // Parking triggers and their meshes start inactive.
            gc.parking[i] = Trigger("Parking" + i, "Parking", s.x, s.z, active: false);
            gc.parking[i].Add<MeshRenderer>();
            gc.cranePositions[i] = Obj("CranePosition" + i, null, s.x + 10, 0, s.z + 10);
            var crusher = Obj("Crusher" + i, null, s.x + 10, 0, s.z - 10);
            crusher.Add<Animator>(a => a.enabled = false);
            crusher.Add<MeshRenderer>();
            gc.crashers[i] = crusher;
            gc.autoTriggers[i] = Trigger("CrushTrigger" + i, "Crash", 0, 0, crusher.transform, false);
            gc.autoTriggers[i].Add<MeshRenderer>();
            // Sparks and dust live under each crusher and start inactive.
            gc.particles[i] = Obj("Sparks" + i, crusher.transform, active: false);
            gc.dust[i] = Obj("Dust" + i, crusher.transform, active: false);
            gc.truckPositions[i] = Obj("TruckPosition" + i, null, s.x, 0, s.z - 20);
        }
        // Dumps lie 200 from the origin along the same three directions as the sites (+x, +z, -x)
        // and start inactive.
        gc.parkingGroupGarbage = new[]
        {
            Trigger("Dump0", "Garbage", 200, 0, active: false),
            Trigger("Dump1", "Garbage", 0, 200, active: false),
            Trigger("Dump2", "Garbage", -200, 0, active: false),
        };
        foreach (var dump in gc.parkingGroupGarbage) dump.Add<MeshRenderer>();
        // A water trigger with WaterTrigger, size 100, placed at z=-300.
        Trigger("Water", "Water", 0, -300, size: 100).Add<WaterTrigger>();
        gc.tube = Obj("Tube", null, 300, 0, 0);
        gc.checkPoints = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Checkpoints stand in a line at x=300 with z = 100·i − 200, that is -200, -100, 0,
            // 100, 200. Each one's CheckPoint gets a tube, a hidden container and a red marker.
            var point = Trigger("CheckPoint" + i, "CheckPoint", 300, 100 * i - 200, active: false);
            point.Add<MeshRenderer>();
            point.Add<CheckPoint>(c =>
            {
                c.tubeObj = Obj("CheckPointTube" + i, point.transform);
                c.containerObj = Obj("UnloadedContainer" + i, point.transform, active: false);
                c.redCheck = Obj("RedCheck" + i, point.transform);
            });
            gc.checkPoints[i] = point;
        }

        // the tow truck
        var truck = Obj("TowTruck", tag: "Player", active: false);
        // The truck is created inactive and tagged "Player", so Host.Show lists it once it is
        // active.
        truck.layer = LayerMask.NameToLayer("Car");
        truck.Add<BoxCollider>(c => c.size = new Vector3(3, 3, 8));
        truck.Add<Rigidbody>();
        truck.Add<RCCCarControllerV2>();
        truck.Add<TriggerController>();
        CameraPoints(truck, 4);
        gc.inTruckPlace = Obj("CarPlace", truck.transform, 0, 1.5f, -1).transform;
        // The body and the hidden debris inside it are children of the truck, so they move with
        // it.
        gc.kuzovCar = Obj("Body", truck.transform, 0, 1, -2);
        gc.kuzovCar.Add<MeshRenderer>();
        gc.garbage = Obj("Debris", gc.kuzovCar.transform, active: false);
        gc.garbage.Add<MeshRenderer>();
        // A child pre-rotated -40° about x, given to gc.rotationObj.
        gc.rotationObj = Obj("BodyTilted", truck.transform);
        gc.rotationObj.transform.localRotation = Quaternion.Euler(-40, 0, 0);
        gc.truckDust = Obj("TruckDust", truck.transform, active: false);
        gc.truckParticle = Obj("TruckSparks", truck.transform, active: false);
        var arrowHelper = Obj("ArrowHelper", truck.transform);
        var truckIcon = Obj("TruckIcon", truck.transform, 0, 10, 0);
        truckIcon.Add<MeshRenderer>();
        // MapPoint's staticX is set to 90 through Set by field name.
        truckIcon.Add<MapPoint>(p => Set(p, "staticX", 90f));
        var wheel = Obj("TruckWheel", truck.transform, 1.2f, 0.5f, 2).Add<WheelCollider>();
        // The wheel model sits at the same local position as the collider it is given.
        Obj("TruckWheelModel", truck.transform, 1.2f, 0.5f, 2).Add<WheelRotator>(w => w.wheelCollider = wheel);
        gc.AllTowTrucks = new[] { truck };
        // The truck's only controllable part is Lift (index 0), position-based between (0,1,-4)
        // and (0,0,-7).
        var lift = truck.Add<TowTruckControls>(t => t.controlableParts = new[] { Part("Lift", truck.transform, "Lift", false, new Vector3(0, 1, -4), new Vector3(0, 0, -7)) });
        var truckModes = Modes(truck, "TruckCrane", "TruckBoom", "TruckMagnet", rccCanvas, lift);
        truckModes.checkMeInUpdate = false;
        // The truck grabs at Lift value 1. Moving to the truck and resetting both ask for Lift
        // value 0, and those two fields share one request instance.
        truckModes.grabReq = Req(new[] { 0 }, new[] { 1f });
        truckModes.movingToTruckReq = truckModes.setToDefaultReq = Req(new[] { 0 }, new[] { 0f });

        // the crane
        var crane = Obj("ContainerShip", null, 70, 0, 10, "Car");
        crane.Add<BoxCollider>(c => c.size = new Vector3(4, 4, 10));
        crane.Add<Rigidbody>();
        // The crane's own RCC controller starts disabled.
        crane.Add<RCCCarControllerV2>(r => r.enabled = false);
        CameraPoints(crane, 12);
        // Platform is built before the parts array so it can be used later for
        // carOnPlatformPosition. It depends on part 0 (Boom) at value 0.
        var platform = Part("Platform", crane.transform, "Platform", false, new Vector3(0, 1, -3), new Vector3(0, 1, -9), new[] { 0 }, new[] { 0f });
        // Indexes used by the requests below: 0 Boom, rotating from 0 to -30° about x; 1 Platform;
        // 2 PlatformRail, which copies part 1 and has an empty axis.
        var controls = crane.Add<TowTruckControls>(t => t.controlableParts = new[]
        {
            Part("Boom", crane.transform, "Boom", true, Vector3.zero, new Vector3(-30, 0, 0)),
            platform,
            Part("PlatformRail", crane.transform, "", false, new Vector3(0, 0.5f, -3), new Vector3(0, 0.5f, -9), copyFrom: 1),
        });
        var craneModes = Modes(crane, "CraneTower", "Arm", "Magnet", rccCanvas, controls);
        // The crane grabs at Platform value 1. Moving to the truck needs Boom and Platform both at
        // 0, within squared limits of 0.05. setToDefaultReq keeps the empty request from Modes.
        craneModes.grabReq = Req(new[] { 1 }, new[] { 1f });
        craneModes.movingToTruckReq = Req(new[] { 0, 1 }, new[] { 0f, 0f }, new[] { 0.05f, 0.05f });
        // Links the crane's modes to the truck's. This is why truckModes is built first.
        craneModes.AlternateTruckModes = truckModes;
        craneModes.useRope = craneModes.rotateOnRope = true;
        craneModes.ropeSpeed = 5;
        craneModes.carOnPlatformPosition = Obj("CarOnPlatform", platform.part, 0, 1, 0).transform;
        craneModes.defaultHookPosition = Obj("HookRest", crane.transform, 0, 4, -3).transform;
        // The hook starts as a child of its rest point, and the RopeLine's Rope targets it.
        craneModes.hook = Obj("RopeHook", craneModes.defaultHookPosition).transform;
        var ropeLine = Obj("RopeLine", crane.transform, 0, 4, -3);
        ropeLine.Add<MeshRenderer>();
        ropeLine.Add<Rope>(r => { r.target = craneModes.hook; r.lengthMultiplier = 1; });
        var magnet = craneModes.magnitTrigger;
        magnet.Add<hook>(h => h.helpBoneTransform = Obj("HelperBone", Obj("PseudoCargo", magnet.transform).transform).transform);
        gc.ContainerShip = crane;
        // gc.hook is the magnet's transform, not the rope hook.
        gc.hook = magnet.transform;

        // the container mode: the container to load, the ship's own one, the port
        var cargo = Obj("Cargo", null, 80, 0, 30, "Container");
        cargo.Add<BoxCollider>();
        cargo.Add<MeshRenderer>();
        // The cargo is marked floor. The ship's own container is an inactive child of the crane.
        cargo.Add<Container>(c => c.floor = true);
        gc.Container = Obj("ShipContainer", crane.transform, 0, 3, -2, active: false);
        gc.Container.Add<BoxCollider>();
        gc.Container.Add<MeshRenderer>();
        gc.Container.Add<Container>();
        // Only the Charge and Port triggers are stored on the controller. Port starts inactive
        // with a size of 40.
        gc.chargeTrigger = Trigger("Charge", "Charge", 80, 20);
        Trigger("UploadHere", "UploadHere", 90, 30);
        Trigger("UnloadHere", "UnloadHere", -100, -100, size: 20);
        Trigger("Blowout", "Blowout", 300, 300, size: 40);
        gc.finishPoint = Trigger("Port", "Finish", 600, 0, active: false, size: 40);
        gc.finishPoint.Add<MeshRenderer>();
        // the tow delivery: a crashed car, the places new ones come at, their prefab
        var crashedCar = CrashedCar(150, -150);
        // Only the scene's crashed car gets GrabTheCarByWheels. It is given its wreck's hinge
        // joint and the truck's body and transform. The prefab below is built separately and lacks
        // this component.
        crashedCar.Add<GrabTheCarByWheels>(g =>
        {
            g.joint = crashedCar.GetComponentInChildren<HingeJoint>();
            g.towTruckGrabRB = truck.GetComponent<Rigidbody>();
            g.towTruckGrabTransform = truck.transform;
        });
        gc.crashedCarPrefabs = new[] { Prefab(CrashedCar(0, 0)) };
        // The first spawn point matches the live crashed car's position (150, -150).
        gc.crashedCarSpawnPoints = new[] { new Vector3(150, 0, -150), new Vector3(-150, 0, 150), new Vector3(250, 0, 250), new Vector3(20, 0, 30) }
            .Select((p, i) => Obj("CarSpawn" + i, null, p.x, p.y, p.z).transform).ToArray();
        // This sprite is also used for the crashed car's radar mark.
        gc.carOnMap = new Sprite { name = "car" };
        // city traffic and pedestrians around the start, NPC bots on the raised ring road
        var waypoints = Obj("Waypoints");
        var roads = Ring("Waypoint", 8, 100, parent: waypoints.transform).Select(w => w.Add<Waypoint>()).ToArray();
        // Each road waypoint's only neighbour is the next one, and the modulo wraps 7 back to 0,
        // making a one-way loop.
        for (int i = 0; i < roads.Length; i++) roads[i].neighbours = new[] { roads[(i + 1) % roads.Length] };
        var parkPlaces = Obj("ParkPlaces");
        // The four park places sit at radius 80, turned 22.5° so they fall at 22.5°, 112.5° and so
        // on. They have no components of their own; TrafficManager gets only their container.
        Ring("ParkPlace", 4, 80, turn: 22.5f, parent: parkPlaces.transform);
        var walks = Obj("HumanWaypoints");
        foreach (var w in Ring("HumanWaypoint", 6, 50, parent: walks.transform)) w.Add<HumanWaypoint>();
        var pedestrian = Obj("Pedestrian");
        pedestrian.layer = LayerMask.NameToLayer("Human");
        pedestrian.Add<BoxCollider>();
        pedestrian.Add<MeshRenderer>();
        pedestrian.Add<HumanController>();
        pedestrian.GetComponent<Rigidbody>().isKinematic = true;
        // Fills TrafficManager fields by name: at most 3 moving cars, 2 parked cars and 2 humans;
        // cars spawn 60–150 away and humans 30–100 away; all are removed beyond 250.
        Obj("TrafficManager").Add<TrafficManager>(t =>
        {
            Set(t, "parkPlacesContainer", parkPlaces.transform);
            Set(t, "waypointsContainer", waypoints.transform);
            Set(t, "humanWaypointsContainer", walks.transform);
            Set(t, "carPrefabs", new[] { TrafficCar() });
            Set(t, "humanPrefabs", new[] { Prefab(pedestrian) });
            Set(t, "maxMovingCars", 3);
            Set(t, "maxParkedCars", 2);
            Set(t, "maxHumans", 2);
            Set(t, "spawnDistanceMin", 60f);
            Set(t, "spawnDistanceMax", 150f);
            Set(t, "spawnHumanDistanceMin", 30f);
            Set(t, "spawnHumanDistanceMax", 100f);
            Set(t, "destroyDistance", 250f);
        });
        // Six NPC waypoints at radius 120 and height 50.
        var ring = Ring("WP", 6, 120, 50);
        for (int i = 0; i < ring.Length; i++)
            ring[i].Add<WP>(w => { w.next_wps = new System.Collections.Generic.List<Transform> { ring[(i + 1) % 6].transform }; w.prev_wps = new[] { ring[(i + 5) % 6].transform }; });
        Bot(ring[0].transform);
        // Traffic gets all six WP components and a criminal prefab built from a second bot. The
        // first bot stays in the scene.
        Obj("Traffic").Add<Traffic>(t => { t.wp = ring.Select(w => w.GetComponent<WP>()).ToArray(); t.CriminalPrefab = new[] { Prefab(Bot(ring[0].transform)) }; });
        // OnRing(3, 6, 120) gives 180°, so the brake zone sits at about (0, 50, -120), on the WP
        // ring's far side at its height.
        var brakeZone = Trigger("BrakeZone", "BrakeZone", OnRing(3, 6, 120).x, OnRing(3, 6, 120).z, size: 20);
        brakeZone.transform.position = OnRing(3, 6, 120, 50);
        brakeZone.layer = LayerMask.NameToLayer("Ignore Raycast");
        brakeZone.Add<breakzone>();

        // A radar camera 100 above the origin follows the truck with mult 2.
        Obj("RadarCamera", null, 0, 100, 0).Add<SmoothOnlyFollow>(f => { f.target = truck.transform; f.mult = 2; });

        // the HUD

        var ui = Obj("UIManager").Add<UIManager>();
        ui.RCCCanvas = rccCanvas.GetComponent<Canvas>();
        ui.rccUiController = rccUi;
        // Only craneModes is listed here. The truck's modes are reached through
        // AlternateTruckModes.
        ui.allTruckModes = new[] { craneModes };
        var tow = Ui("TowButtons").transform;
        // Each mode gets its own hidden parking button and control panel under TowButtons. The
        // button strings name UIManager methods.
        craneModes.parkingButton = new[] { Button("Parking", tow, ui, "BTN_StartParking", active: false) };
        truckModes.parkingButton = new[] { Button("AlternateParking", tow, ui, "BTN_AlternateStartParking", active: false) };
        craneModes.commonControls = new[] { Panel("PlatformControls", false, tow) };
        truckModes.commonControls = new[] { Panel("LiftControls", false, tow) };
        ui.grabCarButton = Button("Grab", tow, ui, "BTN_GrabTheCar", active: false);
        ui.ropeButton = Button("Rope", tow, ui, "BTN_Rope", active: false);
        ui.driveButton = Button("DriveAway", tow, ui, "BTN_Drive", active: false);
        ui.unloadCarButton = Button("Unload", tow, ui, "BTN_Unload", active: false);
        var reward = Label("DeliveryReward", "", tow, false);
        // FlyingText moves the hidden reward label toward (0, 100).
        gc.deliveryRewardText = reward.gameObject.Add<FlyingText>(f => { f.myRect = (RectTransform)reward.transform; f.txt = reward; f.PosTo = new Vector2(0, 100); });

        var hud = Ui("HUD").transform;
        gc.moneyText = Label("Money", "", hud);
        gc.timerText = Label("Timer", "", hud);
        ui.tutorialText = Label("Tutorial", "", hud);
        // The "+5" reward label starts hidden and carries a TextCooldown.
        gc.moneyReward = Label("MoneyReward", "+5", hud, false).gameObject;
        gc.moneyReward.Add<TextCooldown>();
        gc.barHealth = Bar("Health", hud);
        gc.barFuel = Bar("Fuel", hud);
        gc.arrowObj = Ui("Arrow", hud);
        gc.arrowObj.Add<Image>(i => i.sprite = new Sprite { name = "arrow" });
        // PointToTarget uses the truck's ArrowHelper child.
        gc.PTT = gc.arrowObj.Add<PointToTarget>(p => { p.tempArrow = arrowHelper; p.Truck = truck.transform; });

        gc.btnChangeWheel = Button("Drive", hud, ui, "btChangeDrive", active: false);
        // Wire chains extra calls: ChangeControl also shows Drive; Drive hides itself and shows
        // ChangeControl; Crash hides Drive.
        gc.btnChangeControl = Button("ChangeControl", hud, ui, "btnChangeControl", active: false).Wire(gc.btnChangeWheel, "SetActive", "true");
        gc.btnChangeWheel.Wire(gc.btnChangeWheel, "SetActive", "false").Wire(gc.btnChangeControl, "SetActive", "true");
        gc.btnCrash = Button("Crash", hud, gc, "btnDestroyCar", active: false).Wire(gc.btnChangeWheel, "SetActive", "false");
        gc.btnUp = Button("Dump", hud, gc, "UpKuzov", active: false);
        Button("Rescue", hud, gc, "Rescue");

        var radar = Ui("Radar", hud, 1150, 570).transform;
        Obj("Map").Add<Map>(m =>
        {
            m.Kx = m.Ky = 0.5f;
            // The squared radius, 100·100 = 10000, matches CircleRadarRadius 100.
            m.RadarSqrRadius = 100 * 100;
            m.CircleRadarRadius = 100;
            m.BackGround = (RectTransform)Ui("RadarBackground", radar).transform;
            m.BackGround.gameObject.Add<Image>(i => i.sprite = new Sprite { name = "radar" });
            m.PlayersMark = (RectTransform)Ui("PlayerMark", radar).transform;
            m.PlayersMark.gameObject.Add<Image>(i => i.sprite = new Sprite { name = "player" });
            m.objOnMap = Prefab(Ui("MapMark"));
            m.objOnMap.Add<Image>();
            // Marks are made for the three crushers plus the crashed car, four in total. Only the
            // crashed car uses gc.carOnMap; the others use a "junkyard" sprite.
            m.objectsOnTheMap = gc.crashers.Append(crashedCar).Select(c =>
            {
                var mark = Ui("Mark" + c.name, m.BackGround);
                mark.Add<Image>(i => i.sprite = c == crashedCar ? gc.carOnMap : new Sprite { name = "junkyard" });
                return new Map.ObjectOnTheMap { MapGO = mark, MapTr = (RectTransform)mark.transform, WorldGO = c, WorldTr = c.transform };
            }).ToList();
        });

        var joystickBase = Ui("JoystickBase", hud, 150, 150);
        // The joystick knob and the arm slider start inactive.
        gc.joyRotateCabin = Ui("Knob", joystickBase.transform, active: false);
        gc.joy = gc.joyRotateCabin.Add<Joystick1>();
        gc.joyRotateCabin.Add<Image>(i => i.sprite = new Sprite { name = "knob" });
        gc.holderSlider = Ui("ArmSlider", hud, active: false);
        gc.holder_slider = gc.holderSlider.Add<Slider>();

        var pause = Panel("PausePanel", false);
        // Pause calls BTN_Pause, sets the time scale to 0 and shows the pause panel. Resume sets
        // it to 1 and hides the panel.
        Button("Pause", hud, gc, "BTN_Pause").Wire(gc, "SetTimeScale", "0").Wire(pause, "SetActive", "true");
        Button("Resume", pause.transform, gc, "SetTimeScale", "1").Wire(pause, "SetActive", "false");
        Button("PauseRestart", pause.transform, gc, "BTN_Restart");
        Button("PauseMenu", pause.transform, gc, "BTN_BackToMenu");
        Button("NextScene", pause.transform, Obj("SceneSwaper").Add<SceneSwaper>(), "NextScene");
        var flash = Obj("StartFlash", null, 0, 2, 0);
        flash.Add<MeshRenderer>();
        flash.Add<Explode>();
        Obj("Initiate").Add<initiate>(i => i.prefab = new[] { Prefab(flash) });

        // The lose panel holds two hidden reasons, out of fuel and wrecked.
        gc.losePanel = Panel("LosePanel", false);
        gc.loseFuel = Label("OutOfFuel", "Out of fuel", gc.losePanel.transform, false).gameObject;
        gc.loseHealth = Label("Wrecked", "The truck is wrecked", gc.losePanel.transform, false).gameObject;
        Button("LoseRestart", gc.losePanel.transform, gc, "BTN_Restart");
        Button("LoseMenu", gc.losePanel.transform, gc, "BTN_BackToMenu");

        gc.winPanel = Panel("WinPanel", false);
        gc.winHeaderText = Label("WinHeader", "", gc.winPanel.transform);
        gc.missionCopleteText = Label("MissionComplete", "", gc.winPanel.transform);
        gc.rewardText = Label("Reward", "", gc.winPanel.transform);
        Button("NextLevel", gc.winPanel.transform, gc, "NextLevel");
        Button("WinMenu", gc.winPanel.transform, gc, "BTN_BackToMenu");

        gc.loadingPanel = Panel("Loading", false);

        var camera = Obj("Main Camera", tag: "MainCamera");
        camera.Add<Camera>();
        camera.Add<RCCCarCamera>(c => { c.distance = 8; c.height = 5.25f; });
        // The CameraManager is added inline and becomes the ChangeCamera button's target.
        Button("ChangeCamera", hud, camera.Add<CameraManager>(), "BTN_ChangeCamera");
        gc.mainCamera = camera;
    }
}
