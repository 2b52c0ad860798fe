/*
 * End-to-end checks of the container mission, the camera views and the radar, driven through
 * Game's command lines. Each test starts a fresh level with Game.Level and then issues host
 * commands such as enter, wait, click and move. It asserts on scene objects found by name, and an
 * object that should be gone is checked as a null Find. The container test is one chained story:
 * each stage relies on the objects, tags and controllers the previous stage left, so its steps
 * cannot be reordered.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ContainerCameraMapTests
{
    static GameObject Find(string name) => GameObject.Find(name);

    [Fact]
    public void TheContainerGoesByShipToACheckpointAndAfterABlowoutToThePort()
    {
        Game.Level();
        var cargo = Find("Cargo").transform;
        // Pitch 10, yaw 50 and roll 20 let the loading step be seen to zero the yaw while keeping
        // the roll. The pitch is not asserted.
        cargo.rotation = Quaternion.Euler(10, 50, 20);
        Game.Run("enter TowTruck UploadHere", "wait 2.1");
        Assert.Equal(0f, cargo.eulerAngles.y, 2);
        Assert.Equal(20f, cargo.eulerAngles.z, 2);
        Assert.NotNull(Find("Knob"));
        Assert.True(Game.Find<Rigidbody>("TowTruck").isKinematic);

        var gc = GameController.Instance;
        Game.Run("enter Cargo Charge");
        // This is read only after Charge, because the asserts below expect this point to have just
        // been activated, with the tube placed on it.
        var point = gc.checkPoints[gc.idCheckPoint];
        Assert.True(point.activeSelf);
        Assert.Equal(point.transform.position, gc.tube.transform.position);
        Assert.Null(Find("Charge"));
        Assert.Null(Find("Cargo"));
        Assert.Null(Find("Knob"));
        Assert.NotNull(Find("ShipContainer"));
        Assert.Equal("Deliver the container to the point", Game.Find<Text>("Tutorial").text);

        // After the next wait, control has passed to the ship: the tow truck is gone, and both the
        // follow camera and the map track the ship.
        Game.Run("wait 2.1");
        var ship = Find("ContainerShip");
        Assert.Null(Find("TowTruck"));
        Assert.True(ship.GetComponent<RCCCarControllerV2>().enabled);
        Assert.Equal(ship.transform, Game.Find<RCCCarCamera>("Main Camera").playerCar);
        Assert.Equal(ship.transform, Map.Instance.Player);

        // The checkpoint's own object name serves as the trigger name, so whichever point is
        // current gets entered.
        Game.Run("enter ContainerShip " + point.name);
        Assert.Equal("Unload container", Game.Find<Text>("Tutorial").text);
        Assert.Equal("Player", ship.tag);
        // Both names carry idCheckPoint as a suffix, for example UnloadedContainer2 and RedCheck2
        // when the point is 2.
        Assert.NotNull(Find("UnloadedContainer" + gc.idCheckPoint));
        Assert.Null(Find("RedCheck" + gc.idCheckPoint));
        // The wait hands control back: a TowTruck exists again and takes the camera and the map,
        // while the ship's controller is switched off.
        Game.Run("wait 2.1");
        var truck = Find("TowTruck");
        Assert.Equal(truck.transform, Game.Find<RCCCarCamera>("Main Camera").playerCar);
        Assert.Equal(truck.transform, Map.Instance.Player);
        Assert.False(ship.GetComponent<RCCCarControllerV2>().enabled);

        // The blowout removes the truck again, retags the ship from Player to Car and hides the
        // checkpoint. Reaching the port then shows the win panel.
        Game.Run("enter ShipContainer Blowout");
        Assert.Equal("Ride to the port", Game.Find<Text>("Tutorial").text);
        Assert.Null(Find("TowTruck"));
        Assert.Equal("Car", ship.tag);
        Assert.False(point.activeSelf);
        Game.Run("wait 2.1", "enter ContainerShip Port");
        Assert.NotNull(Find("WinPanel"));
    }

    [Fact]
    public void TheCameraCyclesTheDrivenVehiclesPointsAndTheFollowerCatchesUp()
    {
        Game.Level();
        var follower = Game.Find<SmoothOnlyFollow>("RadarCamera");
        // With isSmooth on, one 0.02 s step moves the follower 4% of the way toward a goal at
        // height 0 here. So y becomes 0.96 of its start, for example 50 to 48.
        float height = follower.transform.position.y;
        Game.Run("wait 0.02");
        Assert.Equal(height * 0.96f, follower.transform.position.y, 3);
        // With isSmooth off, the follower lands on its goal in one step, and that goal is the
        // origin at this moment.
        follower.isSmooth = false;
        Game.Run("wait 0.02");
        Assert.Equal(Vector3.zero, follower.transform.position);
        // With isFixed on and a new target, the same 4% step now runs from the origin toward
        // Crusher2.
        follower.isFixed = true;
        follower.isSmooth = true;
        follower.target = Find("Crusher2").transform;
        Game.Run("wait 0.02");
        Assert.Equal(Vector3.Lerp(Vector3.zero, follower.target.position, 0.04f), follower.transform.position);

        var camera = Find("Main Camera").transform;
        var smooth = Game.Find<RCCCarCamera>("Main Camera");
        Assert.Equal(new Vector3(0, 5.25f, -8), camera.position);

        // One click turns off RCCCarCamera, and 3 s later the camera sits within 0.1 of the
        // truck's CameraCabin. Two more clicks turn the follow camera back on, so the views come
        // round after three clicks.
        Game.Run("click ChangeCamera", "wait 3");
        Assert.False(smooth.enabled);
        Assert.True(Vector3.Distance(Find("CameraCabin").transform.position, camera.position) < 0.1f);
        Game.Run("click ChangeCamera", "click ChangeCamera");
        Assert.True(smooth.enabled);

        // After the Charge hand-over the ship is driven, and the first click now moves the camera
        // to the ship's points[1].
        Game.Run("enter Cargo Charge", "wait 2.1", "click ChangeCamera", "wait 3");
        var shipCabin = Find("ContainerShip").GetComponent<CameraPoints>().points[1];
        Assert.True(Vector3.Distance(shipCabin.position, camera.position) < 0.1f);

    }

    [Fact]
    public void TheRadarMovesUnderThePlayerTurnsItsMarkAndTheArrowAndIconsFollow()
    {
        Game.Level();
        // At the start the arrow aims at Parking0, turned 90 degrees around z.
        Assert.Equal("Parking0", Game.Find<PointToTarget>("Arrow").target.name);
        Assert.Equal(90f, Find("Arrow").transform.localRotation.eulerAngles.z, 1);
        // move takes x, y, z and a heading. The radar background shifts by minus half the truck's
        // x and z, so (10, 20) gives (-5, -10). The player mark turns the opposite way: 360 - 90 =
        // 270.
        Game.Run("move TowTruck 10 0 20 90");
        var background = (RectTransform)Find("RadarBackground").transform;
        Assert.Equal(new Vector2(-5, -10), background.anchoredPosition);
        Assert.Equal(270f, Find("PlayerMark").transform.eulerAngles.z, 1);
        Assert.Equal(new Vector2(35, -5), ((RectTransform)Find("MarkCrusher0").transform).anchoredPosition);
        Assert.Equal(158.2f, Find("Arrow").transform.localRotation.eulerAngles.z, 1);
        // Only the start of the TruckIcon line is checked, leaving its rotation open.
        Assert.Contains("TruckIcon on TowTruck at (10.00, 10.00, 20.00) turned (", Game.Run("show"));

        // A 30 degree roll on the truck must not tip the icon: after one frame its x stays 90 and
        // its z stays 0.
        Find("TowTruck").transform.rotation = Quaternion.Euler(0, 90, 30);
        Game.Run("wait 0.02");
        var icon = Find("TruckIcon").transform.eulerAngles;
        Assert.Equal(90f, icon.x, 1);
        Assert.Equal(0f, icon.z, 1);
    }

    [Fact]
    public void AFarMarkStaysOnTheRadarsRim()
    {
        Game.Level();
        // At x -200 the background offset is (100, 0), by the same half scale. Adding a mark's own
        // offset gives the mark's place relative to the radar centre.
        Game.Run("move TowTruck -200 0 0");
        var background = (RectTransform)Find("RadarBackground").transform;
        var onScreen = background.anchoredPosition + ((RectTransform)Find("MarkCrusher0").transform).anchoredPosition;
        // Crusher0 is far away, so it is held on the rim at radius 100 on the +x side. Crusher2 is
        // nearer and not held, about 75.2 from the centre.
        Assert.Equal(100f, onScreen.magnitude, 2);
        Assert.True(onScreen.x > 99f);
        var near = background.anchoredPosition + ((RectTransform)Find("MarkCrusher2").transform).anchoredPosition;
        Assert.Equal(new Vector2(75, -5), near);
    }
}
