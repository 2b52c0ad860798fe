/*
 * Turns a scene description into live objects. Obj makes plain objects, and Ui makes RectTransform
 * objects that default to Canvas as their parent. Label, Panel, Bar, Button and Cells build on Ui
 * by adding UI components. NewCanvas must run before any Ui call without a parent, because it sets
 * Canvas and empties Host.Panels, which Panel fills. Button stores one persistent click listener,
 * and Wire adds more to the same button.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// What a saved scene holds, written as code: objects, components, field values and button wiring.
public static class Scenery
{
    /// <summary>
    /// The default parent for Ui. It stays null until NewCanvas runs, so earlier Ui objects stay at
    /// the root.
    /// </summary>
    public static Transform Canvas;

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) go.tag = tag;
        // The active state is set last, after the parent, position and tag.
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    public static GameObject Trigger(string name, string tag, float x, float z, Transform parent = null, bool active = true, float size = 6f)
    {
        var go = Obj(name, parent, x, 0, z, tag, active);
        // The collider is a cube with edges of size, 6 by default, at (x, 0, z).
        go.Add<BoxCollider>(c => c.size = new Vector3(size, size, size));
        return go;
    }

    /// <summary>
    /// Returns the same object so the call can wrap a builder expression.
    /// </summary>
    public static GameObject Prefab(GameObject go)
    {
        Engine.Prefab(go);
        return go;
    }

    /// <summary>Sets a private serialized field, as the inspector does.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    public static void NewCanvas()
    {
        Host.Panels.Clear();
        var go = new GameObject("Canvas", typeof(RectTransform));
        go.AddComponent<Canvas>();
        Canvas = go.transform;
    }

    public static GameObject Ui(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent ?? Canvas, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static Text Label(string name, string text = "", Transform parent = null, bool active = true) =>
        Ui(name, parent, active: active).Add<Text>(t => t.text = text);

    public static GameObject Panel(string name, bool active, Transform parent = null)
    {
        var go = Ui(name, parent, active: active);
        go.Add<Image>();
        Host.Panels.Add(go);
        return go;
    }

    public static Image Bar(string name, Transform parent = null) =>
        Ui(name, parent).Add<Image>(i => i.type = Image.Type.Filled);

    public static GameObject Button(string name, Transform parent, UnityEngine.Object target, string method, string argument = null, bool active = true)
    {
        var go = Ui(name, parent, active: active);
        go.Add<Image>();
        go.Add<Button>().onClick.AddPersistentListener(target, method, argument);
        return go;
    }

    public static GameObject Wire(this GameObject button, UnityEngine.Object target, string method, string argument = null)
    {
        button.GetComponent<Button>().onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    /// <summary>
    /// Cell i sits at x = 20 * i, so ten cells span 0 to 180. They are named name0 to name9 and all
    /// show the off sprite.
    /// </summary>
    public static Image[] Cells(string name, Transform parent, Sprite off, int count)
    {
        var row = Ui(name, parent);
        var cells = new Image[count];
        for (int i = 0; i < count; i++) cells[i] = Ui(name + i, row.transform, 20 * i).Add<Image>(c => c.sprite = off);
        return cells;
    }
}
