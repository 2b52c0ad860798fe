/*
 * Sets the player settings and registers the two scene builders, menu first and then the level,
 * and starts the engine with one frame. Run then turns each text command into input applied during
 * one 0.02 s frame, or into waiting or printing. Show prints the players, the camera, the visible
 * meshes and the UI tree. Panels, filled by the scenes, marks which UI objects Show prints as
 * bracketed headers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

// Plays Unity's part: the player settings, the build's scenes, and the commands that stand for the
// player's touches, the physics engine's contacts and the passing of time.
public static class Host
{
    public static void Start()
    {
        Application.companyName = "Lanridor";
        Application.productName = "Junkyard Tow Truck";
        Application.identifier = "com.lanridor.junkyardtowtruck";
        Screen.width = 1280;
        Screen.height = 720;
        // Registers the layer names that GameScene looks up with LayerMask.NameToLayer.
        Engine.UserLayers["Car"] = 8;
        Engine.UserLayers["Human"] = 9;
        Engine.UserLayers["Ground"] = 10;
        Engine.Scenes.Clear();
        Engine.Scenes.Add(MenuScene.Build);
        Engine.Scenes.Add(GameScene.Build);
        Engine.Start();
        Engine.Frame();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject Active(string name)
    {
        // GameObject.Find sees only active objects. On a miss this prints a notice and returns
        // null, and callers then leave input unset while still running the frame.
        var go = GameObject.Find(name);
        if (go == null) Console.WriteLine("no active object " + name);
        return go;
    }

    /// <summary>Runs one command; each but wait and show takes one frame, in which its input is handled.</summary>
    public static void Run(string line)
    {
        // Text after '#' is dropped, and repeated spaces yield no empty tokens. A blank line
        // returns without a frame.
        var a = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        // a scene asked for loads, and shows a frame, before the player can touch it; show and wait only look and let time pass
        if (a[0] != "wait" && a[0] != "show" && Engine.ScenePending) Engine.Frame();
        Action input = null;
        try
        {
            switch (a[0])
            {
                case "wait":
                    // Frames are seconds / 0.02, rounded: "wait 1" runs 50 frames, while "wait
                    // 0.01" gives 0.5, which Math.Round takes to 0.
                    for (int i = (int)Math.Round(F(a[1]) / 0.02f); i > 0; i--) Engine.Frame();
                    return;
                case "show":
                    Show();
                    return;
                case "click":
                    var go = Active(a[1]);
                    var button = go?.GetComponent<Button>();
                    if (button != null) input = button.onClick.Invoke;
                    else if (go != null) Console.WriteLine(a[1] + " is not a button");
                    break;
                case "send":
                    var target = Active(a[1]);
                    // The argument is the optional fourth token, null when absent.
                    string argument = a.Length > 3 ? a[3] : null, method = a[2];
                    if (target != null) input = () => target.SendMessage(method, argument);
                    break;
                case "enter":
                case "exit":
                    GameObject x = Active(a[1]), y = Active(a[2]);
                    string message = a[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                    if (x != null && y != null) input = () =>
                    {
                        // Each side receives the other's collider. DontRequireReceiver lets
                        // objects without the handler pass silently.
                        x.SendMessage(message, y.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                        y.SendMessage(message, x.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                    };
                    break;
                case "move":
                    var moved = Active(a[1]);
                    var position = new Vector3(F(a[2]), F(a[3]), F(a[4]));
                    // The optional sixth token replaces the whole rotation with a pure yaw.
                    float? yaw = a.Length > 5 ? F(a[5]) : (float?)null;
                    if (moved != null) input = () =>
                    {
                        moved.transform.position = position;
                        if (yaw.HasValue) moved.transform.rotation = Quaternion.Euler(0f, yaw.Value, 0f);
                    };
                    break;
                case "axis":
                    string axis = a[1];
                    float value = F(a[2]);
                    input = () => CrossPlatformInputManager.SetAxis(axis, value);
                    break;
                case "slider":
                    var slider = Active(a[1])?.GetComponent<Slider>();
                    float sliderValue = F(a[2]);
                    if (slider != null) input = () => slider.value = sliderValue;
                    break;
                case "drag":
                    var dragged = Active(a[1]);
                    var pointer = new PointerEventData { position = new Vector2(F(a[2]), F(a[3])) };
                    if (dragged != null) input = () => dragged.SendMessage("Drag", pointer);
                    break;
                case "key":
                    // The key is pressed before the frame rather than inside it. Name matching
                    // ignores case.
                    Engine.PressKey(Enum.Parse<KeyCode>(a[1], true));
                    break;
                default:
                    // An unknown command prints the list and runs no frame.
                    Console.WriteLine("unknown command " + a[0] + " (click, send, enter, exit, move, axis, slider, drag, key, wait, show)");
                    return;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // Missing tokens, bad numbers or bad key names print a notice and skip the frame.
            Console.WriteLine("cannot read: " + line);
            return;
        }
        // input is null when the target was not found, so the frame runs without input.
        Engine.Frame(0.02f, input);
    }

    /// <summary>The panels the scenes mark, shown by name.</summary>
    internal static readonly HashSet<GameObject> Panels = new HashSet<GameObject>();

    /// <summary>The screen: the vehicle in control, the camera and what it can see (each object at its position, turned as against its parent), then the UI from top to bottom.</summary>
    public static void Show()
    {
        foreach (var player in GameObject.FindGameObjectsWithTag("Player"))
            Console.WriteLine("  Player " + player.name + " at " + player.transform.position);
        var camera = Camera.main?.GetComponent<RCCCarCamera>();
        if (camera != null && camera.enabled && camera.playerCar) Console.WriteLine("  Camera follows " + camera.playerCar.name);
        // Enabled meshes are shown with their parent's name, world position and local Euler
        // angles.
        foreach (var art in Engine.FindAll<MeshRenderer>())
            if (art.enabled)
                Console.WriteLine("  " + art.name + (art.transform.parent != null ? " on " + art.transform.parent.name : "")
                    + " at " + art.transform.position + " turned " + art.transform.localRotation.eulerAngles);
        foreach (var canvas in Engine.FindAll<Canvas>())
            if (canvas.enabled && canvas.transform.parent == null) ShowUi(canvas.transform);
    }

    static void ShowUi(Transform t)
    {
        var go = t.gameObject;
        // Inactive subtrees and disabled canvases are skipped together with their children.
        if (!go.activeInHierarchy) return;
        var text = go.GetComponent<Text>();
        var image = go.GetComponent<Image>();
        var canvas = go.GetComponent<Canvas>();
        if (canvas != null && !canvas.enabled) return;
        if (Panels.Contains(go)) Console.WriteLine("  [" + go.name + "]");
        if (go.GetComponent<Button>() != null) Console.WriteLine("  <" + go.name + ">");
        if (text != null) Console.WriteLine("  " + go.name + ": " + text.text.Replace("\n", " | "));
        var slider = go.GetComponent<Slider>();
        if (slider != null) Console.WriteLine("  " + go.name + ": " + slider.value.ToString("0.00"));
        // A filled image prints as a percentage: fillAmount 0.37 shows as 37%.
        if (image != null && image.type == Image.Type.Filled) Console.WriteLine("  " + go.name + ": " + Mathf.RoundToInt(image.fillAmount * 100) + "%");
        else if (image != null && image.sprite != null)
        {
            // eulerAngles.z runs from 0 to 360, so a -10° turn prints as 350°.
            float turn = t.localRotation.eulerAngles.z;
            Console.WriteLine("  " + go.name + ": " + image.sprite.name + " at " + ((RectTransform)t).anchoredPosition + (Mathf.Abs(turn) > 0.5f ? " turned " + Mathf.RoundToInt(turn) + "°" : ""));
        }
        // When every active child is a leaf image with a sprite and a name beginning with this
        // object's name, their sprite names print on one line and recursion stops. For example,
        // Health0 and Health1 under Health print as "Health: full empty".
        var cells = new List<string>();
        int shown = 0;
        foreach (Transform child in ChildrenOf(t))
        {
            if (!child.gameObject.activeSelf) continue;
            shown++;
            var cell = child.GetComponent<Image>();
            if (cell != null && cell.sprite != null && child.childCount == 0 && child.name.StartsWith(go.name)) cells.Add(cell.sprite.name);
        }
        if (cells.Count > 0 && cells.Count == shown) { Console.WriteLine("  " + go.name + ": " + string.Join(" ", cells)); return; }
        foreach (Transform child in ChildrenOf(t)) ShowUi(child);
    }

    static IEnumerable<Transform> ChildrenOf(Transform t)
    {
        // Yields the children by index, in hierarchy order.
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }
}
