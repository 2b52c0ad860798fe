using System.Linq;
using UnityEngine;
using static Scenery;

// Scene 0: the garage menu.
public static class MenuScene
{
    public static readonly string[] CarNames = { "Volga", "Moskvich", "Zhiguli", "Pobeda" };

    public static void Build()
    {
        NewCanvas();
        var menu = Obj("MenuManager").Add<MenuManager>();
        var cars = Obj("Cars");
        menu.cars = CarNames.Select(n => Obj(n, cars.transform)).ToArray();
        menu.imgOn = new Sprite { name = "on" };
        var off = new Sprite { name = "off" };

        var main = Panel("MainMenu", true).transform;
        menu.mainMenu = main.gameObject;
        menu.Text_Money = Label("Money", "", main);
        menu.textCostCrane = Label("CraneCost", "", main);
        menu.cellsCrane = Cells("CraneLevel", main, off, 10);
        menu.btnUpgCrane = Button("UpgradeCrane", main, menu, "btnUpgrade", "0");
        menu.textCostTruck = Label("TruckCost", "", main);
        menu.cellsTruck = Cells("TruckLevel", main, off, 10);
        menu.btnUpgTruck = Button("UpgradeTruck", main, menu, "btnUpgrade", "1");
        Button("StartGame", main, menu, "StartGame");

        var mission = Panel("MissionWindow", false).transform;
        menu.missionWindow = mission.gameObject;
        menu.textMission = Label("Mission", "", mission);
        menu.textNameCar = Label("CarName", "", mission);
        Button("Play", mission, menu, "Play");
        Button("Close", mission, mission.gameObject, "SetActive", "false");

        menu.panelLoading = Panel("Loading", false);
    }
}
