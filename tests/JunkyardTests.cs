/*
 * Drives the level through the Game harness: Game.Level seeds PlayerPrefs and loads the level, and
 * Game.Run plays command strings in order and returns their output text. The commands enter or
 * exit triggers, click buttons, send messages, drag or slide controls and advance time. Assertions
 * then look up scene objects by name. Parked and Crushed replay the mission up to crane control
 * and up to the crusher, so later tests start from those states. Each test relies on the order of
 * its commands, because every wait advances simulated time and every enter fires a trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The level's main line at site 0 with the Volga: parking, crane, hook and crusher, dump and win.
public class JunkyardTests
{
    static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// Any prefs given are seeded before loading. The truck parks, and the 1.1 s wait gets past the
    /// one-second hand-over to the crane. ChangeControl is then clicked, and the final 2.1 s lets
    /// the crane controls appear, since the crane test finds no Knob at 1.9 s.
    /// </summary>
    static void Parked(params (string, int)[] prefs)
    {
        Game.Level(prefs);
        Game.Run("enter TowTruck Parking0", "wait 1.1", "click ChangeControl", "wait 2.1");
    }

    /// <summary>
    /// Continues from Parked: the magnet grabs the Volga clone, the car is dropped into the crusher
    /// trigger, and Crash is pressed. Callers then wait about 5 s for the debris.
    /// </summary>
    static void Crushed()
    {
        Parked();
        Game.Run("enter Magnet Volga(Clone)", "enter Volga(Clone) CrushTrigger0", "click Crash");
    }

    [Fact]
    public void ParkingEarnsFiveAndHandsControlToTheCraneForASecond()
    {
        Game.Level();
        // Parking pays 5 at once and switches the camera to the crane at height 37. It also hides
        // the car canvas and disables the truck, and it removes the Drive button, the parking
        // trigger and the arrow.
        Game.Run("enter TowTruck Parking0");
        var camera = Game.Find<RCCCarCamera>("Main Camera");
        Assert.Equal("5", Game.Find<Text>("Money").text);
        Assert.Equal("ContainerShip", camera.playerCar.name);
        Assert.Equal(37f, camera.height);
        Assert.False(Game.Find<Canvas>("RCCCanvas").enabled);
        Assert.False(Game.Find<RCCCarControllerV2>("TowTruck").enabled);
        Assert.NotNull(Find("ChangeControl"));
        Assert.Null(Find("Drive"));
        Assert.Null(Find("Parking0"));
        Assert.Null(Find("Arrow"));
        Assert.StartsWith("勾起 1990 Volga", Game.Find<Text>("Tutorial").text);

        // After 1.1 s the canvas and the crane controller are back on, and the crane body is no
        // longer kinematic.
        Game.Run("wait 1.1");
        Assert.True(Game.Find<Canvas>("RCCCanvas").enabled);
        Assert.True(Game.Find<RCCCarControllerV2>("ContainerShip").enabled);
        Assert.False(Game.Find<Rigidbody>("ContainerShip").isKinematic);
    }

    [Fact]
    public void TheCraneTurnsByJoystickLiftsItsArmWithinLimitsAndResetsInDriveMode()
    {
        Game.Level(("countCrane", 1));
        Game.Run("enter TowTruck Parking0", "wait 1.1", "click ChangeControl", "wait 1.9");
        Assert.NotNull(Find("Magnet"));
        Assert.Null(Find("ChangeControl"));
        Assert.NotNull(Find("Drive"));
        // At 1.9 s the joystick is not there yet; after another 0.2 s the Knob exists.
        Assert.Null(Find("Knob"));
        Game.Run("wait 0.2");
        var tower = Find("CraneTower").transform;
        var arm = Find("Arm").transform;

        // The knob is pressed and dragged, and 0.2 s passes before the start angle is sampled. The
        // expected turn over the next 0.2 s is 10 * 100 / 50 * 3 = 60 degrees, taken modulo 360.
        Game.Run("send Knob Down", "drag Knob 250 150", "wait 0.2");
        float before = tower.localRotation.eulerAngles.z;
        Game.Run("wait 0.2");
        Assert.Equal((before + 10 * 100 / 50f * 3) % 360, tower.localRotation.eulerAngles.z, 1);
        // A far drag clamps the knob's local x to 0.08 of the screen width.
        Game.Run("drag Knob 1000 150");
        Assert.Equal(0.08f * Screen.width, Find("Knob").transform.localPosition.x, 2);
        Game.Run("send Knob Up", "wait 0.5");
        Assert.Equal(0f, Game.Find<Joystick1>("Knob").input.magnitude, 1);

        // With the slider held at 5, the arm passes 65 to 75 degrees after 1 s and stops at 80
        // after 2 s. Held at -5 for 4 s, it stops at 30, and releasing the slider returns its
        // value to 0.
        Game.Run("send GAME_CONTROLLER OnHolderSliderDown", "slider ArmSlider 5", "wait 1");
        Assert.InRange(arm.localRotation.eulerAngles.x, 65f, 75f);
        Game.Run("wait 1");
        Assert.Equal(80f, arm.localRotation.eulerAngles.x, 2);
        Game.Run("slider ArmSlider -5", "wait 4");
        Assert.Equal(30f, arm.localRotation.eulerAngles.x, 2);
        Game.Run("send GAME_CONTROLLER OnHolderSliderUp", "wait 1");
        Assert.Equal(0f, Game.Find<Slider>("ArmSlider").value, 2);

        // Drive puts the tower back to identity and the arm to 45 degrees, then swaps the crane
        // controls back to ChangeControl.
        Game.Run("click Drive");
        Assert.Equal(Quaternion.identity.eulerAngles, tower.localRotation.eulerAngles);
        Assert.Equal(45f, arm.localRotation.eulerAngles.x, 2);
        Assert.Null(Find("Knob"));
        Assert.Null(Find("ArmSlider"));
        Assert.Null(Find("Drive"));
        Assert.NotNull(Find("ChangeControl"));
    }

    [Fact]
    public void TheHookTakesTheCarTheCrusherSquashesItAndDestroyingItSendsTheTruckForTheDebris()
    {
        Parked();
        // The crusher trigger exists only after the magnet has taken the car, and grabbing
        // reparents the car under Magnet.
        Assert.Null(Find("CrushTrigger0"));
        Game.Run("enter Magnet Volga(Clone)");
        Assert.Equal("Magnet", Find("Volga(Clone)").transform.parent.name);
        Assert.NotNull(Find("CrushTrigger0"));

        // The drop reparents the car to the trigger and scales it down. It enables the car's box
        // collider, hides the trigger mesh and turns off all three crane scripts and the knob.
        Game.Run("enter Volga(Clone) CrushTrigger0");
        var car = Find("Volga(Clone)");
        Assert.Equal("CrushTrigger0", car.transform.parent.name);
        Assert.Equal(new Vector3(0.4166667f, 0.5666667f, 0.25f), car.transform.localScale);
        Assert.True(car.GetComponent<BoxCollider>().enabled);
        Assert.False(Game.Find<MeshRenderer>("CrushTrigger0").enabled);
        Assert.False(Game.Find<TruckModes>("ContainerShip").enabled);
        Assert.False(Game.Find<TowTruckControls>("ContainerShip").enabled);
        Assert.False(Game.Find<RCCCarControllerV2>("ContainerShip").enabled);
        Assert.Null(Find("Knob"));

        // Crash adds 5 to the 5 from parking, giving 10, and sets stage 3. It destroys the car,
        // puts the truck at TruckPosition0, hands the camera back to it, changes the tutorial and
        // starts the crusher animator.
        Game.Run("click Crash");
        Assert.Null(Find("Drive"));
        Assert.Equal(10, GameController.Instance.money);
        Assert.Equal(3, GameController.Instance.stage);
        Assert.Null(Find("Volga(Clone)"));
        Assert.Equal(Find("TruckPosition0").transform.position, Find("TowTruck").transform.position);
        Assert.Equal("TowTruck", Game.Find<RCCCarCamera>("Main Camera").playerCar.name);
        Assert.Equal("把1990 Volga车碎片扔进垃圾堆", Game.Find<Text>("Tutorial").text);
        Assert.True(Game.Find<Animator>("Crusher0").enabled);

        // Debris appears between 4.9 and 5.1 s after Crash, and the crusher animator stops then.
        // The dump chosen by randomGardage is activated and the arrow points at it.
        Game.Run("wait 4.9");
        Assert.Null(Find("Debris"));
        Game.Run("wait 0.2");
        Assert.NotNull(Find("Debris"));
        Assert.False(Game.Find<Animator>("Crusher0").enabled);
        var dump = GameController.Instance.parkingGroupGarbage[GameController.Instance.randomGardage];
        Assert.True(dump.activeSelf);
        Assert.Equal(dump.transform, Game.Find<PointToTarget>("Arrow").target);
    }

    [Fact]
    public void DumpingWinsAndTheNextLevelOpensANewMissionAtOnce()
    {
        Crushed();
        Game.Run("wait 5.1");
        string dump = GameController.Instance.parkingGroupGarbage[GameController.Instance.randomGardage].name;
        Game.Run("enter TowTruck " + dump);
        // The Dump button exists only while the truck is inside the dump trigger.
        Assert.NotNull(Find("Dump"));
        Game.Run("exit TowTruck " + dump);
        Assert.Null(Find("Dump"));

        // Dumping saves 10 + 5 = 15 and tilts Body past 300 degrees. After another 3.1 s the win
        // panel and the ad call appear, the debris is gone and time is frozen. The four mission
        // keys are deleted so that a new mission is drawn.
        Game.Run("enter TowTruck " + dump, "click Dump", "wait 1");
        Assert.Equal(15, PlayerPrefs.GetInt("money"));
        Assert.True(Find("Body").transform.localRotation.eulerAngles.x > 300f);
        string output = Game.Run("wait 3.1");
        Assert.Contains("Ad win", output);
        Assert.Null(Find("Debris"));
        Assert.Equal("关卡 1 完成", Game.Find<Text>("WinHeader").text);
        Assert.Equal("1990 Volga 现在在垃圾场吗!", Game.Find<Text>("MissionComplete").text);
        Assert.EndsWith("总计: 15", Game.Find<Text>("Reward").text);
        Assert.Equal(0f, Time.timeScale);
        foreach (var key in new[] { "numPosition", "idStartPosition", "yearCar", "indexCar" }) Assert.False(PlayerPrefs.HasKey(key));

        // NextLevel returns to the menu with the level 2 mission window, whose car and year come
        // from the freshly saved prefs. Close and StartGame reopen the same window, and Play
        // starts mission 2 with that car's clone.
        Game.Run("click NextLevel", "wait 0.02");
        Assert.Null(Find("MainMenu"));
        Assert.Equal("关卡 2", Game.Find<Text>("Mission").text);
        string car = MenuScene.CarNames[PlayerPrefs.GetInt("indexCar")];
        Assert.Equal(car + " " + PlayerPrefs.GetInt("yearCar"), Game.Find<Text>("CarName").text);
        Game.Run("click Close", "click StartGame");
        Assert.NotNull(Find("MainMenu"));

        Game.Run("click Play", "wait 0.1");
        Assert.Equal(2, GameController.Instance.numMission);
        Assert.NotNull(Find(car + "(Clone)"));
        Assert.Contains(PlayerPrefs.GetInt("yearCar") + " " + car, Game.Find<Text>("Tutorial").text);
    }

    [Fact]
    public void PauseCallsAnAdEachTimeAndFlagsEveryThirdRescueResetsTheDrivenVehicle()
    {
        Game.Level();
        int flagged = 0;
        for (int i = 0; i < 3; i++)
        {
            // isADS is cleared before each pause, so the count shows the flag set on exactly one
            // of three pauses. Every pause emits the interstitial call and drops the volume to
            // 0.01.
            GameController.Instance.isADS = false;
            Assert.Contains("post_show_inter(2, 1)", Game.Run("click Pause"));
            if (GameController.Instance.isADS) flagged++;
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0.01f, AudioListener.volume);
            Game.Run("click Resume");
            Assert.Equal(1f, AudioListener.volume);
        }
        Assert.Equal(1, flagged);

        var truck = Find("TowTruck").transform;
        // Rescue keeps only the truck's yaw, so (30, 90, 20) becomes (0, 90, 0). With isShip set,
        // it resets the crane to zero rotation instead.
        truck.rotation = Quaternion.Euler(30, 90, 20);
        Game.Run("click Rescue");
        Assert.Equal(new Vector3(0, 90, 0), truck.eulerAngles);
        var crane = Find("ContainerShip").transform;
        crane.rotation = Quaternion.Euler(10, 0, 40);
        GameController.Instance.isShip = true;
        Game.Run("click Rescue");
        Assert.Equal(Vector3.zero, crane.eulerAngles);

        // PauseRestart reloads with time running and isShip false. PauseMenu then goes to the
        // menu, where StartGame opens the mission window with time still at 1.
        Game.Run("click Pause", "click PauseRestart", "wait 0.02");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameController.Instance.isShip);
        Game.Run("click Pause", "click PauseMenu", "click StartGame");
        Assert.NotNull(Find("MissionWindow"));
        Assert.Equal(1f, Time.timeScale);
    }
}
