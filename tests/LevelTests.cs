/*
 * Checks how a loaded level builds itself from the saved mission and upgrade prefs, counts time
 * and fuel on the HUD and ends in each lose state. It uses the same seed, run and assert pattern
 * as the other level tests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    [Fact]
    public void TheLevelIsSetUpFromTheMissionAndTheUpgrades()
    {
        // numPosition 1 selects Parking1 and CranePosition1, and idStartPosition 2 places the
        // truck at Start2. indexCar 3 spawns Pobeda under CarPlace, and countTruck 3 gives a top
        // speed of 46.
        Game.Level(("numPosition", 1), ("idStartPosition", 2), ("indexCar", 3), ("yearCar", 1977), ("countTruck", 3));
        var truck = GameObject.Find("TowTruck");
        Assert.Equal(GameObject.Find("Start2").transform.position, truck.transform.position);
        Assert.Equal("Pobeda(Clone)", GameObject.Find("CarPlace").transform.GetChild(0).name);
        Assert.NotNull(GameObject.Find("Parking1"));
        Assert.Null(GameObject.Find("Parking0"));
        Assert.Equal(GameObject.Find("CranePosition1").transform.position, GameObject.Find("ContainerShip").transform.position);
        Assert.Equal(46f, truck.GetComponent<RCCCarControllerV2>().maxspeed);
        Assert.Equal("Parking1", Game.Find<PointToTarget>("Arrow").target.name);
        Assert.Equal("把 1977 Pobeda 车送到汽车改装厂", Game.Find<Text>("Tutorial").text);
        Assert.Equal("TowTruck", Game.Find<RCCCarCamera>("Main Camera").playerCar.name);
    }

    [Fact]
    public void TheHudCountsTimeAndFuelAndTheFuelsEndLoses()
    {
        Game.Level(("money", 7));
        Game.Run("wait 59.6");
        Assert.Equal("00 : 59", Game.Find<Text>("Timer").text);
        // After 64 s in all, the timer reads 01 : 04 and fuel is at 68 percent, while the seeded
        // money of 7 is shown unchanged.
        Game.Run("wait 4.4");
        Assert.Equal("7", Game.Find<Text>("Money").text);
        Assert.Equal("01 : 04", Game.Find<Text>("Timer").text);
        Assert.Equal(68, Mathf.RoundToInt(Game.Find<Image>("Fuel").fillAmount * 100));
        Assert.Null(GameObject.Find("LosePanel"));

        // Another 137 s empties the fuel. This shows OutOfFuel, emits the interstitial call and
        // freezes time.
        string output = Game.Run("wait 137");
        Assert.Contains("post_show_inter(1, 1)", output);
        Assert.NotNull(GameObject.Find("OutOfFuel"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void FiveHitsOrWaterLose()
    {
        Game.Level();
        // Each Damage takes 0.2 of health, so four hits leave 0.2 and the fifth shows Wrecked.
        for (int i = 0; i < 4; i++) Game.Run("send GAME_CONTROLLER Damage");
        Assert.Equal(0.2f, Game.Find<Image>("Health").fillAmount, 3);
        Assert.Null(GameObject.Find("LosePanel"));
        Game.Run("send GAME_CONTROLLER Damage");
        Assert.NotNull(GameObject.Find("Wrecked"));

        Game.Run("click LoseRestart", "wait 0.1");
        Assert.Null(GameObject.Find("LosePanel"));
        // After a restart, entering water shows the lose panel without the Wrecked or OutOfFuel
        // variants.
        Game.Run("enter TowTruck Water");
        Assert.NotNull(GameObject.Find("LosePanel"));
        Assert.Null(GameObject.Find("Wrecked"));
        Assert.Null(GameObject.Find("OutOfFuel"));
    }
}
