// Stand-in for the Unity player loop. Not part of Unity's API: the host uses Engine to register the
// build's scenes, load the first one, mark prefabs and run frames. It keeps the one static world:
// the scene's objects, their messages in Unity's order, coroutines, Invoke, Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The build's scenes: a builder for each build index, as the host registers them.</summary>
        public static readonly List<Action> Scenes = new List<Action>();
        /// <summary>The project's user layers by name (Tags and Layers settings).</summary>
        public static readonly Dictionary<string, int> UserLayers = new Dictionary<string, int>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> registered = new HashSet<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool loading;
        static double fixedTime;
        internal static int activeScene = -1, pendingScene = -1, frameCount;

        /// <summary>Empties the world and the player's prefs, then loads scene 0, as the player starts.</summary>
        public static void Start()
        {
            foreach (var go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear(); registered.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
            keysPressed.Clear(); keysDown.Clear();
            // Prefs are wiped on every Start, whereas Unity keeps PlayerPrefs between runs of the
            // player.
            PlayerPrefs.DeleteAll();
            Time.Reset();
            fixedTime = 0;
            frameCount = 0;
            pendingScene = -1;
            Load(0);
        }

        /// <summary>Takes an object the builder made out of the scene: it becomes a prefab.</summary>
        public static void Prefab(GameObject go)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>(true)) { registered.Remove(t.gameObject); objects.Remove(t.gameObject); }
        }

        public static void PressKey(KeyCode key) => keysPressed.Add(key);

        /// <summary>A scene was asked for and loads with the next frame.</summary>
        public static bool ScenePending => pendingScene >= 0;

        /// <summary>One frame of dt unscaled seconds; a scene asked for in the frame before loads first.
        /// input stands for the frame's input events (a touch, a contact), handled before Start and Update.</summary>
        public static void Frame(float dt = 0.02f, Action input = null)
        {
            if (pendingScene >= 0) Load(pendingScene);
            frameCount++;
            Time.Advance(dt);
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();
            input?.Invoke();
            RunStarts();
            float frameDelta = Time.deltaTime;
            fixedTime += frameDelta;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
            }
            Time.deltaTime = frameDelta;
            RunStarts();
            Broadcast("Update");
            StepCoroutines(false);
            StepInvokes();
            foreach (var agent in FindAll<AI.NavMeshAgent>()) agent.Step(Time.deltaTime);
            Broadcast("LateUpdate");
            StepCoroutines(true);
            for (int i = 0; i < doomed.Count; i++)
                if (doomed[i].at <= Time.time) { var o = doomed[i].obj; doomed.RemoveAt(i--); Kill(o); }
        }

        static void Load(int index)
        {
            pendingScene = -1;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.persistent) Kill(go);
            loading = true;
            activeScene = index;
            try { Scenes[index](); }
            finally { loading = false; }
            foreach (var go in objects.ToArray())
                if (go.inScene && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is Behaviour b && go.activeInHierarchy) Wake(b);
        }

        internal static void Register(GameObject go) { objects.Add(go); registered.Add(go); }
        internal static bool IsRegistered(GameObject go) => registered.Contains(go);
        internal static GameObject[] Objects() => objects.ToArray();

        public static List<T> FindAll<T>()
        {
            var list = new List<T>();
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t) list.Add(t);
            return list;
        }

        // ---- lifecycle ----

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && !b.destroyed && b.go.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Send(b, "OnDisable");
            foreach (var co in coroutines) if (co.owner == b && !b.go.activeInHierarchy) co.done = true;
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b && !loading && c.go.inScene && c.go.activeInHierarchy) Wake(b);
        }

        internal static void Activate(GameObject go)
        {
            if (loading || !go.inScene) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && go.activeInHierarchy) Wake(b);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (loading || !go.inScene) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) Sleep(b);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading || !b.go.inScene || !b.go.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        static List<MonoBehaviour> Live()
        {
            var list = FindAll<MonoBehaviour>();
            list.RemoveAll(mb => !mb.enabled || mb.destroyed);
            return list;
        }

        static void RunStarts()
        {
            foreach (var mb in Live())
                if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in Live())
                if (mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, message);
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            if (methods.TryGetValue(key, out var found)) return found;
            MethodInfo none = null, one = null;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethod)
                    {
                        int n = m.GetParameters().Length;
                        if (n == 0 && none == null) none = m;
                        if (n == 1 && one == null) one = m;
                    }
            return methods[key] = withArgument ? one ?? none : none ?? one;
        }

        /// <summary>Calls a method by name, as Unity's messages, SendMessage and persistent calls do.</summary>
        internal static bool Send(object target, string name, object argument = null, bool withArgument = false)
        {
            if (target is Behaviour && !(target is MonoBehaviour)) return false;
            var m = FindMethod(target.GetType(), name, withArgument);
            if (m == null) return false;
            var ps = m.GetParameters();
            try
            {
                var result = m.Invoke(target, ps.Length == 0 ? null : new[] { Convert(argument, ps[0].ParameterType) });
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (Exception e) { LogException(e is TargetInvocationException t ? t.InnerException : e); }
            return true;
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (value is string s && type.IsEnum) return Enum.Parse(type, s);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        internal static void LogException(Exception e)
        {
            string at = e.StackTrace?.Split('\n')[0].Trim() ?? "";
            int cut = at.IndexOf(" in ", StringComparison.Ordinal);
            Console.WriteLine(e.GetType().Name + ": " + e.Message + (at.Length > 0 ? "\n  " + (cut > 0 ? at.Substring(0, cut) : at) : ""));
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = frameCount;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
                co.wait = co.routine.Current;
                if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            }
            catch (Exception e) { LogException(e); co.done = true; }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (endOfFrame != co.wait is WaitForEndOfFrame) continue;
                if (!endOfFrame && co.lastFrame == frameCount) continue;
                if (co.wait is WaitForSeconds && Time.time < co.resumeAt) continue;
                Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        static void StepInvokes()
        {
            var due = invokes.FindAll(i => i.at <= Time.time || i.owner.destroyed);
            invokes.RemoveAll(i => i.at <= Time.time || i.owner.destroyed);
            foreach (var i in due) if (!i.owner.destroyed) Send(i.owner, i.method);
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) doomed.Add((obj, Time.time + delay));
        }

        static void Kill(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.inScene && go.activeInHierarchy) Deactivate(go);
                foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) if (b.awoken) Send(b, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    if (c.go.inScene && c.go.activeInHierarchy) Sleep(b);
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
            registered.Remove(go);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool keepLocal, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            var t = copy.transform;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null || !keepLocal) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            if (copy.activeInHierarchy) Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(clone);
                if (c is Behaviour b) ((Behaviour)clone).SetEnabledSilently(b.enabled);
                map[c] = clone;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !Copyable(f.FieldType)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    f.SetValue(target, CloneValue(f.GetValue(source), map));
                }
        }

        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CloneValue(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CloneValue(item, map));
                    return newList;
            }
            if (value.GetType().IsValueType) return value;
            var result = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, map);
            return result;
        }
    }
}
