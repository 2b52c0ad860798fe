// Stand-in for the GBNHZ ad SDK (GBNHZshow, GBNHZinit, GBNCloud). No ad network is reachable here:
// an ad shown is printed, a load answers its listeners with false on the next frame, there is no
// policy address and the cloud holds no sheets.
using System;
using System.Collections;
using UnityEngine;

public static class GBNHZshow
{
    public static void Show(string placement) => Console.WriteLine("Ad " + placement);
}

public static class GBNHZinit
{
    static event Action<bool> OnLoad;
    static Loader loader;

    /// <summary>The privacy policy address the SDK's server would give; there is none here.</summary>
    public static string PolicyUrl = string.Empty;

    public static void AddOnLoadListener(Action<bool> listener)
    {
        OnLoad += listener;
        if (!loader)
        {
            loader = new GameObject("GBNHZinit").AddComponent<Loader>();
            UnityEngine.Object.DontDestroyOnLoad(loader);
        }
        if (!loader.loading) loader.StartCoroutine(loader.Load());
    }

    public static void RemoveOnLoadListener(Action<bool> listener) => OnLoad -= listener;

    public static string GetUrlPolicy() => PolicyUrl;

    class Loader : MonoBehaviour
    {
        public bool loading;

        public IEnumerator Load()
        {
            loading = true;
            yield return null;
            loading = false;
            OnLoad?.Invoke(false);
        }
    }
}

public static class GBNCloud
{
    public static T[] ReadSheet<T>(string bookId, string sheetName) => null;
}
