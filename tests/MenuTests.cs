/*
 * Exercises the menu scene that Game.Start opens with seeded prefs: buying upgrades, their caps,
 * the lit level cells, the mission window's car choice and Play. Money and upgrade levels are
 * checked both in UI texts and in PlayerPrefs, which shows that each purchase is saved at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void UpgradesCostTenMoreEachLevelAreSavedAndRefusedWhenMoneyIsShort()
    {
        Game.Start(("money", 25));
        Assert.Equal("25", Game.Find<Text>("Money").text);

        // The first crane level costs 10 (25 to 15), and the shown price rises to 20. Cell 0
        // lights up, and the purchase emits an ad.
        string output = Game.Run("click UpgradeCrane");
        Assert.Contains("Ad upgrade", output);
        Assert.Equal("15", Game.Find<Text>("Money").text);
        Assert.Equal("20", Game.Find<Text>("CraneCost").text);
        Assert.Equal("on", Game.Find<Image>("CraneLevel0").sprite.name);
        Assert.Equal("off", Game.Find<Image>("CraneLevel1").sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("countCrane"));

        // A truck level also costs 10 at its first step, taking 15 down to 5.
        Game.Run("click UpgradeTruck");
        Assert.Equal(5, PlayerPrefs.GetInt("money"));
        Assert.Equal(1, PlayerPrefs.GetInt("countTruck"));

        // The second crane level costs 20, which is more than 5, so it is refused: no ad is shown,
        // and money and level stay the same.
        output = Game.Run("click UpgradeCrane");
        Assert.DoesNotContain("Ad", output);
        Assert.Equal("5", Game.Find<Text>("Money").text);
        Assert.Equal(1, PlayerPrefs.GetInt("countCrane"));
    }

    [Fact]
    public void UpgradesStopAtTheirCapsAndSavedLevelsLightTheirCells()
    {
        // A saved countCrane of 9 lights cells 0 to 8. One more purchase reaches 10 for the crane
        // and 9 for the truck, and then both buttons are removed.
        Game.Start(("money", 500), ("countCrane", 9), ("countTruck", 8));
        Assert.Equal("on", Game.Find<Image>("CraneLevel8").sprite.name);
        Assert.Equal("off", Game.Find<Image>("CraneLevel9").sprite.name);

        Game.Run("click UpgradeCrane", "click UpgradeTruck");
        Assert.Null(GameObject.Find("UpgradeCrane"));
        Assert.Null(GameObject.Find("UpgradeTruck"));
        Assert.Equal("on", Game.Find<Image>("CraneLevel9").sprite.name);
        Assert.Equal(10, PlayerPrefs.GetInt("countCrane"));
        Assert.Equal(9, PlayerPrefs.GetInt("countTruck"));
    }

    [Fact]
    public void TheMissionKeepsItsCarAndYearUntilWon()
    {
        Game.Start();
        // The first window shows level 1 with a year between 1960 and 1999 and the car at the
        // saved index in MenuScene.CarNames. Reopening the window keeps the same car.
        Game.Run("click StartGame");
        string mission = Game.Find<Text>("Mission").text, car = Game.Find<Text>("CarName").text;
        Assert.Equal("关卡 1", mission);
        int year = PlayerPrefs.GetInt("yearCar");
        Assert.InRange(year, 1960, 1999);
        Assert.Equal(MenuScene.CarNames[PlayerPrefs.GetInt("indexCar")] + " " + year, car);

        Game.Run("click Close", "click StartGame");
        Assert.Equal(car, Game.Find<Text>("CarName").text);
    }

    [Fact]
    public void PlaySavesShowsTheLoadingPanelAndLoadsTheLevel()
    {
        Game.Start(("money", 30));
        Game.Run("click UpgradeTruck", "click StartGame");
        // The prefs are wiped after the purchase, so the 20 and 1 read afterwards show that Play
        // writes the current values again. The loading panel appears, and one short wait swaps the
        // menu for the level.
        PlayerPrefs.DeleteAll();
        Game.Run("click Play");
        Assert.Equal(20, PlayerPrefs.GetInt("money"));
        Assert.Equal(1, PlayerPrefs.GetInt("countTruck"));
        Assert.Contains("[Loading]", Game.Run("show"));
        Game.Run("wait 0.02");
        Assert.NotNull(GameController.Instance);
        Assert.Null(MenuManager.Instance);
    }
}
