// Stand-in for Standard Assets' CrossPlatformInputManager: virtual axes that on-screen controls set.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static float GetAxis(string name) => name != null && axes.TryGetValue(name, out var v) ? v : 0f;
    }
}
