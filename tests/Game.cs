using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// Feeds command lines to the host, as a player types them, and returns what they printed.
public static class Game
{
    /// <summary>Starts afresh; with prefs, the menu is loaded again once they are saved.</summary>
    public static void Start(params (string key, int value)[] prefs)
    {
        Capture(() =>
        {
            Host.Start();
            // Without prefs, the first scene as started is kept.
            if (prefs.Length == 0) return;
            foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
            // The menu is reloaded so it reads the prefs just saved. In Unity, LoadScene completes
            // on a later frame, hence the frames.
            SceneManager.LoadScene(0);
            Engine.Frame();
            Engine.Frame();
        });
    }

    public static string Run(params string[] lines) => Capture(() => { foreach (var line in lines) Host.Run(line); });

    /// <summary>The level with the mission's keys set: site 0, start 0, the first car, 1990.</summary>
    public static void Level(params (string key, int value)[] prefs)
    {
        Start(prefs);
        // Only missing keys get defaults, so prefs passed by a test win.
        foreach (var (key, value) in new[] { ("numPosition", 0), ("idStartPosition", 0), ("indexCar", 0), ("yearCar", 1990) })
            if (!PlayerPrefs.HasKey(key)) PlayerPrefs.SetInt(key, value);
        Run("click StartGame", "click Play", "wait 0.1");
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so an absent or hidden name throws here.
    /// </summary>
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>A private field, as the inspector shows it.</summary>
    public static T Private<T>(object target, string field) =>
        (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);

    public static string Capture(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
