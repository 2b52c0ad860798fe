/*
 * Tests small menu and level widgets: the rating dialog, link buttons, resizing, music, shade and
 * loading text. It also covers the ads test screen, level effects, the CcClass native bridge and
 * Bot targeting. Platform calls show up as lines in the output of Game.Run or Game.Capture, such
 * as OpenURL or Android entries, so the assertions match those strings. Static values changed by a
 * test are reset in finally blocks where later tests read them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests
{
    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Five flags, one per StarNOn object present; index 0 stands for Star1.
    /// </summary>
    static bool[] Stars => Enumerable.Range(1, 5).Select(i => Find("Star" + i + "On") != null).ToArray();

    [Fact]
    public void RatingLightsItsStarsMailsLowRatingsAndOpensTheStoreForHighOnes()
    {
        Game.Start();
        // Three stars compose a mail with the rating, and four open the store page. Reopening the
        // dialog clears every star. Changing Application.companyName switches the mail target to
        // an empty address and the store link to another store.
        Assert.Contains("OpenURL mailto:support@publisher11.example?subject=Junkyard Tow Truck&body=I rate this game at 3", Game.Run("click Rate", "click Star3"));
        Assert.Equal(new[] { true, true, true, false, false }, Stars);
        Assert.Contains("OpenURL market://details?id=com.lanridor.junkyardtowtruck", Game.Run("click Star4"));
        Game.Run("click CloseRate", "click Rate");
        Assert.DoesNotContain(true, Stars);
        Application.companyName = "Acme";
        Assert.Contains("OpenURL mailto:?subject=", Game.Run("click Star1"));
        Application.companyName = "ValnoNix";
        Assert.Contains("OpenURL http://www.amazon.com/gp/mas/dl/android?p=com.lanridor", Game.Run("click Star2"));
    }

    [Fact]
    public void LinksOpenThePolicyTheStorePagesAndTheChannel()
    {
        Game.Start();
        Assert.Contains("OpenURL http://publisher11.example/privacy-policy", Game.Run("click Privacy"));
        // A non-empty PolicyUrl overrides the privacy link. It is reset in finally so that later
        // tests see the default.
        GBNHZinit.PolicyUrl = "https://sdk.example/policy";
        try { Assert.Contains("OpenURL https://sdk.example/policy", Game.Run("click Privacy")); }
        finally { GBNHZinit.PolicyUrl = string.Empty; }
        Assert.Contains("OpenURL market://details?id=com.lanridor.junkyardtowtruck", Game.Run("click GamePage"));
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=Publisher11", Game.Run("click MoreGames"));
        Assert.Contains("OpenURL https://www.youtube.com/channel/", Game.Run("click YouTube"));
        Application.companyName = "ValnoNix";
        Assert.Contains("OpenURL http://www.amazon.com/gp/mas/dl/android?p=", Game.Run("click GamePage"));
    }

    [Fact]
    public void MenuWidgetsAnimateShowHideResizePlayMusicAndSwapScenes()
    {
        Game.Start();
        // Exactly one of the three music objects exists. After key U, the privacy link's x shrinks
        // from 133.33 to 100.00 at a width of 960.
        Assert.Single(Enumerable.Range(0, 3), i => Find("Music" + i) != null);
        Assert.Contains("Privacy: link at (133.33, 0.00)", Game.Run("show"));
        Screen.width = 960;
        Game.Run("key U");
        Assert.Contains("Privacy: link at (100.00, 0.00)", Game.Run("show"));
        Assert.Null(Find("Shade"));
        Game.Run("click Rate");
        Assert.NotNull(Find("Shade"));
        Game.Run("click CloseRate");
        Assert.Null(Find("Shade"));

        // With timeScale 0 the loading dots still advance: one dot after 0.52 s and three after
        // 1.82 s.
        MenuManager.Instance.panelLoading.SetActive(true);
        Time.timeScale = 0;
        var text = Game.Find<Text>("LoadingText");
        Assert.Equal("Loading", text.text);
        Game.Run("wait 0.52");
        Assert.Equal("Loading.", text.text);
        Game.Run("wait 1.3");
        Assert.Equal("Loading...", text.text);

        // NextScene loads the level from the menu, and after Pause it goes back to the menu.
        Game.Run("click NextScene", "wait 0.02");
        Assert.NotNull(GameController.Instance);
        Game.Run("click Pause", "click NextScene", "wait 0.02");
        Assert.NotNull(MenuManager.Instance);
    }

    [Fact]
    public void TheAdsTestScreenWaitsForTheSdkAndAddsOneStatusLineEachTimeItOpens()
    {
        Game.Start();
        Game.Run("click OpenAdsTest");
        var status = Game.Find<Text>("AdsStatus");
        Assert.NotNull(Find("AdsLoading"));
        // The status starts with one loading line and ends with a data line after a frame.
        // Reopening brings the line count to 3. Reward replaces the text, and Restart shows
        // loading before returning to the main menu.
        Assert.Equal("Загрузка данных..\n", status.text);
        Game.Run("wait 0.02");
        Assert.Null(Find("AdsLoading"));
        Assert.EndsWith("Не загружены данные по Crosspromo и Youtube\n", status.text);
        Game.Run("click AdsClose", "click OpenAdsTest", "wait 0.02");
        Assert.Equal(3, status.text.Split('\n').Length - 1);
        Game.Run("click AdsReward");
        Assert.Equal("Reward\n", status.text);
        Game.Run("click AdsRestart");
        Assert.NotNull(Find("AdsLoading"));
        Game.Run("wait 0.02");
        Assert.Null(Find("AdsTest"));
        Assert.NotNull(Find("MainMenu"));
    }

    [Fact]
    public void LevelWidgetsCoolDownStretchTurnGrabExplodeAndReturnTheHelperBone()
    {
        Game.Level();
        Assert.NotNull(Find("StartFlash(Clone)"));
        Game.Run("wait 1");
        Assert.Null(Find("StartFlash(Clone)"));

        // The hook is moved 6 units back, so key T stretches the rope's z scale to 6 and turns it
        // 180 degrees. The wheel's rpm rotates the wheel model, and the wreck's hinge joint is
        // connected to the truck body.
        Find("RopeHook").transform.position += new Vector3(0, 0, -6);
        Game.Find<WheelCollider>("TruckWheel").rpm = 60;
        Game.Run("key T", "wait 0.48");
        Assert.Equal(6f, Find("RopeLine").transform.localScale.z, 3);
        Assert.Contains("RopeLine on ContainerShip at (70.00, 4.00, 7.00) turned (0.00, 180.00, 0.00)", Game.Run("show"));
        Assert.Equal(-1f, Find("TruckWheelModel").transform.forward.z, 3);
        Assert.Same(Find("TowTruck").GetComponent<Rigidbody>(), Find("Wreck").GetComponent<HingeJoint>().connectedBody);

        Game.Run("enter TowTruck Parking0", "wait 1.1", "click ChangeControl");
        var hook = GameController.Instance.hook.GetComponent<hook>();
        var bone = hook.helpBoneTransform;
        var rest = bone.position;
        bone.SetParent(null);
        bone.position = new Vector3(5, 5, 5);
        // Even after the bone has been detached and moved, ReturnHelperBone reparents it under
        // PseudoCargo and restores its rest position.
        hook.ReturnHelperBone();
        Assert.Equal("PseudoCargo", bone.parent.name);
        Assert.Equal(rest, bone.position);

        // The money reward is shown 3.7 s later and gone 0.2 s after that.
        Game.Run("wait 3.7");
        Assert.NotNull(Find("MoneyReward"));
        Game.Run("wait 0.2");
        Assert.Null(Find("MoneyReward"));
    }

    [Fact]
    public void TheAndroidBridgeStartsOnceCarriesTheCallsAndExitsOnEscape()
    {
        Game.Start();
        var bridge = CcClass.mInstance;
        Game.Run("click StartGame", "click Play", "wait 0.02", "click Pause", "click PauseMenu", "wait 0.02");
        // After two scene loads there is still exactly one CcClass, and it is the first one.
        // Escape sends the app-exit call.
        Assert.Same(bridge, Assert.Single(UnityEngine.Object.FindObjectsOfType<CcClass>()));
        Assert.Contains("Android com.gamecontrol.GameManager.on_app_exit()", Game.Run("key Escape"));
        Assert.True(bridge.checkNewDay());

        string output = Game.Capture(() =>
        {
            CcClass.post_show_banner(1, 0);
            CcClass.post_show_video(() => { }, 5);
            CcClass.post_show_video(2, 0, 1);
            CcClass.do_pay("coins");
            bridge.post_show_toast("hi");
            CcClass.show_jump_float_windows();
            bridge.close_jump_float_windows();
            CcClass.NutDBG_getTheButtonScript(Find("UpgradeCrane"));
        });
        // The callback overload of post_show_video is expected to log a can_show_ad error line
        // alongside its call.
        foreach (var call in new[] { "post_show_banner(1, 0)", "post_show_video(com.gamecontrol.RewardListener, 5)", "Error: 出异常了...  can_show_ad",
            "post_show_video(2, 0)", "do_pay(coins)", "post_show_toast(hi)", "post_show_float_windows()", "post_close_float_windows()",
            "Ugui_getTheButtonScript-->MenuManager (MenuManager).btnUpgrade" })
            Assert.Contains(call, output);
        // post_show_inter emits its call when control_num is 0. The value is set back to -1 in
        // finally.
        CcClass.control_num = 0;
        try { Assert.Contains("post_show_inter(1, 0)", Game.Capture(() => CcClass.post_show_inter(1, 0, 3))); }
        finally { CcClass.control_num = -1; }
    }

    /// <summary>
    /// Exposes Bot's protected health and destroyed event to the test.
    /// </summary>
    class TargetBot : Bot
    {
        public void SetHealth(int value) => health = value;
        public void Destroyed() => InvokeDestroyedEvent();
    }

    [Fact]
    public void ABotIsATargetWhileAliveCentredOnItsCollidersAndTellsItsListeners()
    {
        var bot = new GameObject("Target", typeof(BoxCollider)).AddComponent<TargetBot>();
        var part = new GameObject("Part", typeof(BoxCollider)).transform;
        part.SetParent(bot.transform);
        part.position = new Vector3(4, 2, 0);
        ITargetable target = bot;
        // The centre averages the collider positions, (0, 0, 0) and (4, 2, 0), giving (2, 1, 0).
        // The bot is a target only while its health is above zero. The listener hears the bot once
        // and hears nothing after it is removed.
        Assert.Equal(new Vector3(2, 1, 0), target.GetCenter());
        Assert.False(target.CanTarget());
        bot.SetHealth(3);
        Assert.True(target.CanTarget());
        ITargetable heard = null;
        Action<ITargetable> listener = t => heard = t;
        target.AddListenerDestroyed(listener);
        bot.Destroyed();
        Assert.Same(bot, heard);
        heard = null;
        target.RemoveListenerDestroyed(listener);
        bot.Destroyed();
        Assert.Null(heard);
    }
}
