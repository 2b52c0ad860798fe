/*
 * End-to-end checks of a tow delivery from parking to reward, plus the limits of the crane's
 * controllable parts and of the reward and respawn code. Tests drive the host with command lines:
 * move places a vehicle, enter and exit fire triggers, click presses a named button, axis holds a
 * virtual input, and send sends a method name to an object. Waits let timed steps finish. Here the
 * ContainerShip carries the controllable parts that Parts reads, and TowTruck is the alternate
 * truck.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Tow delivery: the crane truck (UIManager's TruckModes, with a rope) and the alternate truck.
public class DeliveryTests
{
    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// As the tests below use them, index 0 is moved by the Boom axis, index 1 by the Platform
    /// axis, and index 2 follows the platform.
    /// </summary>
    static TowTruckControls.ControlablePart[] Parts => Game.Find<TowTruckControls>("ContainerShip").controlableParts;

    /// <summary>
    /// Leaves the ContainerShip parked at the wreck. It is placed at heading 0 inside GoodPosition,
    /// Parking is clicked, and 5 s pass for the parking move to finish.
    /// </summary>
    static void ParkedAtTheCar()
    {
        Game.Level();
        Game.Run("move ContainerShip 150 0 -141 0", "enter ContainerShip GoodPosition", "click Parking", "wait 5");
    }

    [Fact]
    public void ADeliveryGrabsRopesDrivesAndUnloadsForAReward()
    {
        Game.Level();
        // Heading matters: at 30 degrees inside GoodPosition no Parking button shows, at 0 it
        // does, and leaving the trigger hides it again.
        Game.Run("move ContainerShip 150 0 -141 30", "enter ContainerShip GoodPosition");
        Assert.Null(Find("Parking"));
        Game.Run("move ContainerShip 150 0 -141 0");
        Assert.NotNull(Find("Parking"));
        Game.Run("exit ContainerShip GoodPosition");
        Assert.Null(Find("Parking"));

        // leaving another trigger keeps the car the good position named
        Game.Run("enter ContainerShip GoodPosition", "exit ContainerShip Parking0", "click Parking", "wait 5");
        var ship = Find("ContainerShip").transform;
        // Parking moves the ship from z -141 to the spot's z -140. Holding the Platform axis for
        // 2.2 s then raises the platform far enough for Grab to appear.
        Assert.Equal(new Vector3(150, 0, -140), ship.position);
        Assert.NotNull(Find("PlatformControls"));
        Assert.Null(Find("GoodPosition"));
        Game.Run("axis Platform 1", "wait 2.2", "axis Platform 0");
        Assert.NotNull(Find("Grab"));

        // Grab, then the rope is lowered through UIManager. Four seconds later the wreck hangs
        // under CarOnPlatform and the rope object is gone.
        Game.Run("click Grab", "send UIManager BTN_Rope_Down", "wait 4");
        Assert.Equal("CarOnPlatform", Find("Wreck").transform.parent.name);
        Assert.Null(Find("Rope"));
        Game.Run("axis Platform -1", "wait 2.2", "axis Platform 0", "click DriveAway");
        Assert.True(ship.GetComponent<RCCCarControllerV2>().enabled);
        Assert.Equal(TruckModes.State.drivingToBase, ship.GetComponent<TruckModes>().state);

        // Unloading does several things: it shows a reward with a leading +, removes the delivered
        // car and its map mark, and returns the hook to HookRest. It also spawns a new car at one
        // of the spawn points with its own MapMark, and puts the truck back in driving. After 3.1
        // s the panel is gone and its text is emptied.
        Game.Run("move ContainerShip -100 0 -100", "enter ContainerShip UnloadHere", "click Unload");
        Assert.StartsWith("+", Game.Find<Text>("DeliveryReward").text);
        Assert.Null(Find("CrashedCar"));
        Assert.Null(Find("MarkCrashedCar"));
        Assert.Equal(Find("RopeHook").transform.position, Find("HookRest").transform.position);
        var spawned = Find("CrashedCar(Clone)").transform.position;
        Assert.Contains(GameController.Instance.crashedCarSpawnPoints, p => p.position == spawned);
        Assert.NotNull(Find("MapMark(Clone)"));
        Assert.Equal(TruckModes.State.driving, ship.GetComponent<TruckModes>().state);
        Game.Run("wait 3.1");
        Assert.Null(Find("DeliveryReward"));
        Assert.Equal("", GameController.Instance.deliveryRewardText.txt.text);
    }

    [Fact]
    public void TheAlternateTruckParksGrabsWithoutRopeAndUnloadsThroughItsDefaults()
    {
        Game.Level();
        // The alternate route places TowTruck at heading 180 in GoodPositionAlternate and uses the
        // Lift axis. Grab here parents the car straight to the truck, with no rope.
        Game.Run("move TowTruck 150 0 -160 180", "enter TowTruck GoodPositionAlternate", "click AlternateParking", "wait 5");
        var truck = Find("TowTruck").GetComponent<TruckModes>();
        Assert.Equal(TruckModes.State.tryingToGrab, truck.state);
        Assert.NotNull(Find("LiftControls"));
        Game.Run("axis Lift 1", "wait 2.2", "axis Lift 0", "click Grab");
        Assert.Equal("TowTruck", Find("CrashedCar").transform.parent.name);
        Game.Run("axis Lift -1", "wait 2.2", "axis Lift 0", "click DriveAway");
        Assert.Equal(TruckModes.State.drivingToBase, truck.state);

        // Unload stops in the unloading state with the new car already spawned. Only DriveAway
        // returns the truck to driving and makes its body non-kinematic.
        Game.Run("move TowTruck -100 0 -100", "enter TowTruck UnloadHere", "click Unload");
        Assert.Equal(TruckModes.State.unloading, truck.state);
        Assert.NotNull(Find("CrashedCar(Clone)"));
        Game.Run("click DriveAway");
        Assert.Equal(TruckModes.State.driving, truck.state);
        Assert.False(truck.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void RequirementsMatchWithinAHundredthOrTheirOwnLimits()
    {
        // Sets the platform value, lets one 0.02 s frame pass so the buttons update, and reports
        // whether the named button exists.
        bool Shows(string button, float platform)
        {
            Parts[1].currentValue = platform;
            Game.Run("wait 0.02");
            return Find(button) != null;
        }
        ParkedAtTheCar();
        // Grab needs the platform within a hundredth of 1: 0.98 is off by 0.02 and fails, while
        // 0.995 is off by 0.005 and passes.
        Assert.False(Shows("Grab", 0.98f));
        Assert.True(Shows("Grab", 0.995f));
        Game.Run("click Grab", "send UIManager BTN_Rope_Down", "wait 4");
        // DriveAway needs the platform down, but with a looser limit than a hundredth: 0.04 passes
        // and 0.06 fails, so the limit lies between them.
        Assert.False(Shows("DriveAway", 0.06f));
        Assert.True(Shows("DriveAway", 0.04f));
    }

    [Fact]
    public void APartWaitsForThePartsItDependsOnStaysWithinZeroAndOneAndCopiesFollow()
    {
        Game.Level();
        // Both axes are held for 1 s. The boom rises about 0.5 per second, while the platform
        // stays at 0, waiting on the boom.
        Game.Run("axis Boom 1", "axis Platform 1", "wait 1");
        Assert.Equal(0f, Parts[1].currentValue);
        Assert.Equal(0.5f, Parts[0].currentValue, 1);
        // Lowering the boom for 1.1 s brings it to 0 and holds it there rather than going below.
        // In the next 3 s the still-held platform runs up to exactly 1 and stops, and Parts[2] and
        // the B copies match it.
        Game.Run("axis Boom -1", "wait 1.1", "wait 3");
        Assert.Equal(0f, Parts[0].currentValue);
        Assert.Equal(1f, Parts[1].currentValue);
        Assert.Equal(1f, Parts[2].currentValue);
        Assert.Equal(Find("PlatformB").transform.position, Find("Platform").transform.position);
        Assert.Equal(Find("PlatformRailB").transform.position, Find("PlatformRail").transform.position);
    }

    [Fact]
    public void TheRewardIsClampedAndNewCarsComeFarFromTheTruckAndEachOther()
    {
        Game.Level();
        var gc = GameController.Instance;
        var car = Find("CrashedCar").GetComponent<GrabableCar>();
        var truck = gc.TowTruck.transform;
        var text = gc.deliveryRewardText.txt;
        // The truck stands on spawn point 3 so the test can check that no new car is spawned on
        // top of it.
        truck.position = gc.crashedCarSpawnPoints[3].position;

        // Each DeliverCar appends its reward to the text. Distances of 10 and 30 give 100 and 300,
        // ten per unit, but 100 gives 800 rather than 1000, which is the clamp this test checks.
        car.defaultPosition = truck.position + new Vector3(100, 0, 0);
        car.grabTime = Time.time - 5;
        gc.DeliverCar(car);
        Assert.Equal("+800", text.text);
        car.defaultPosition = truck.position + new Vector3(10, 0, 0);
        gc.DeliverCar(car);
        Assert.Equal("+800+100", text.text);
        car.defaultPosition = truck.position + new Vector3(30, 0, 0);
        car.grabTime = Time.time - 3;
        gc.DeliverCar(car);
        Assert.Equal("+800+100+300", text.text);

        // The delivered car is left out of the list. The three deliveries must have spawned three
        // cars at distinct places away from the truck, with one MapMark each.
        var spawned = Object.FindObjectsOfType<GrabableCar>().Where(c => c != car).Select(c => c.transform.position).ToList();
        Assert.Equal(3, spawned.Distinct().Count());
        Assert.DoesNotContain(truck.position, spawned);
        Assert.Equal(3, Object.FindObjectsOfType<Image>().Count(i => i.name == "MapMark(Clone)"));
    }
}
