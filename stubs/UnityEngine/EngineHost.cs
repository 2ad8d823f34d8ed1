// Stand-in for the Unity engine (UnityEngine): the part of the engine that the host program drives.
// It keeps the scene's objects, calls the MonoBehaviour messages in Unity's order, runs the frame
// loop with Time, coroutines and invokes, copies objects for Instantiate, and fills the serialized
// references that a scene file would have set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal enum Phase { Start, Fixed, Update, EndOfFrame }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        /// <summary>Seconds of real time that one frame takes.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>While true, added components wait for WireAll before their references are filled.</summary>
        public static bool DeferWiring;
        /// <summary>The name of the scene that LoadScene built last.</summary>
        public static string ActiveScene = "";

        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) =>
            objects.ToArray().Where(g => !g.destroyed && !g.isAsset && (includeInactive || g.activeInHierarchy));

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>Every object in the scene, active or not, in the order they were made.</summary>
        public static GameObject[] AllObjects() => SceneObjects(true).ToArray();

        /// <summary>An application message (focus, quit) to every active object of the scene, once each.</summary>
        public static void SendToAll(string method, object value = null)
        {
            foreach (var go in SceneObjects(false).ToArray()) Send(go, method, value);
        }

        /// <summary>A touch at a screen point: the mouse button reads as pressed during the next frame.</summary>
        public static void Tap(Vector2 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.down[0] = true;
        }

        #region prefabs and scenes

        /// <summary>Keeps a prefab: an object outside the scene that Resources.Load and Instantiate copy.</summary>
        public static GameObject RegisterPrefab(string path, GameObject prefab)
        {
            foreach (var t in prefab.transform.SelfAndDescendants()) t.gameObject.isAsset = true;
            prefab.transform.SetParent(null, false);
            prefabs[path] = prefab;
            foreach (var c in prefab.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).ToArray())
                Fill(c);
            return prefab;
        }
        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out var p)) return p;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            return prefabs.Values.FirstOrDefault(g => g.name == name);
        }
        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;
        internal static void LoadScene(string name)
        {
            // The old objects are removed and the new scene is built at once, within this call.
            // Unity's SceneManager.LoadScene finishes loading in the next frame.
            foreach (var g in SceneObjects(true).Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(g);
            ActiveScene = name;
            if (sceneBuilders.TryGetValue(name, out var build)) build();
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        /// <summary>Removes every object, prefab and pending call, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); pendingStart.Clear(); destroyQueue.Clear(); invokes.Clear(); prefabs.Clear();
            Time.Reset();
            DeferWiring = false;
        }

        #endregion

        #region lifecycle

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) { Fill(c); return; }
            if (!DeferWiring) Fill(c);
            if (c.gameObject.activeInHierarchy) Activate(c);
        }

        /// <summary>Fills the references of every component added while DeferWiring was set.</summary>
        public static void WireAll()
        {
            DeferWiring = false;
            foreach (var c in SceneObjects(true).SelectMany(g => g.components).ToArray()) Fill(c);
        }

        static void Activate(Component c)
        {
            if (c.destroyed) return;
            Fill(c);
            if (!(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (!c.gameObject.activeInHierarchy || c.destroyed) return;
            }
            if (b.enabled) Enable(b);
        }

        static void Enable(Behaviour b)
        {
            Call(b, "OnEnable");
            if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b);
        }

        internal static void EnabledChanged(Behaviour b, bool on)
        {
            if (on) Enable(b);
            else Call(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            var all = go.transform.SelfAndDescendants().Where(t => t == go.transform || t.gameObject.selfActive).Select(t => t.gameObject).ToList();
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    if (nowActive)
                    {
                        if (g.activeInHierarchy) Activate(c);
                    }
                    else if (c is Behaviour b && b.awoken && b.enabled)
                    {
                        Call(b, "OnDisable");
                        if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                }
        }

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToArray())
                    foreach (var c in t.gameObject.components.ToArray()) Teardown(c);
                go.transform.SetParent(null, false);
                foreach (var t in go.transform.SelfAndDescendants().ToArray())
                {
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c)
            {
                Teardown(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Teardown(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awoken)
            {
                if (b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
            pendingStart.Remove(c as Behaviour);
            invokes.RemoveAll(i => i.owner == c);
        }

        static readonly Dictionary<(Type, string, Type), MethodInfo> methodCache = new Dictionary<(Type, string, Type), MethodInfo>();
        /// <summary>
        /// A method by name on the type or its bases: of several, the one that takes one argument of
        /// the given type, else the one that takes none, else the first.
        /// </summary>
        internal static MethodInfo Method(Type type, string name, Type arg = null)
        {
            if (methodCache.TryGetValue((type, name, arg), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name)
                    .OrderBy(x => x.GetParameters() is var ps && arg != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(arg) ? 0 : ps.Length == 0 ? 1 : 2)
                    .FirstOrDefault();
            return methodCache[(type, name, arg)] = m;
        }

        internal static void Call(Component c, string message, params object[] args)
        {
            var m = Method(c.GetType(), message);
            if (m == null) return;
            try
            {
                var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        internal static void Send(GameObject go, string method, object value)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToArray())
                Call(c, method, value);
        }

        #endregion

        #region frame loop

        /// <summary>Runs one frame: Start, FixedUpdate and physics, Update, coroutines, invokes, LateUpdate, end of frame.</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            RunStarts();
            Time.inFixedStep = true;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                ForEachBehaviour("FixedUpdate");
                Physics.Simulate();
                Resume(Phase.Fixed);
            }
            Time.inFixedStep = false;
            RunStarts();
            ForEachBehaviour("Update");
            Resume(Phase.Update);
            RunInvokes();
            ForEachBehaviour("LateUpdate");
            Resume(Phase.EndOfFrame);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            PlayerPrefs.Flush();
            Array.Clear(Input.down, 0, Input.down.Length);
        }

        /// <summary>Runs frames until this many seconds of real time have passed.</summary>
        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < n; i++) Frame();
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in batch)
                {
                    if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static void ForEachBehaviour(string message)
        {
            foreach (var g in SceneObjects(false).ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.started && b.enabled && !b.destroyed && g.activeInHierarchy && Method(b.GetType(), message) != null)
                        Call(b, message);
        }

        static void Resume(Phase phase)
        {
            foreach (var g in SceneObjects(false).ToArray())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                    foreach (var co in mb.routines.ToArray())
                        if (!mb.destroyed && g.activeInHierarchy) co.Step(phase);
        }

        class Invocation
        {
            public MonoBehaviour owner; public string method; public float at, rate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.rate >= 0) i.at += Math.Max(i.rate, Time.deltaTime); else invokes.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, i.method);
            }
        }

        #endregion

        #region serialized references

        /// <summary>
        /// Only public fields count here. Private fields marked SerializeField, which Unity
        /// serializes, are neither filled nor copied by Instantiate.
        /// </summary>
        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized &&
            f.IsPublic;

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var stack = new List<Type>();
            for (Type t = type; t != null && t.Assembly != typeof(EngineHost).Assembly && t != typeof(object); t = t.BaseType) stack.Insert(0, t);
            return stack.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .OrderBy(f => f.MetadataToken)).Where(IsSerialized);
        }

        internal static bool IsAssetType(Type t) =>
            typeof(Texture).IsAssignableFrom(t) || t == typeof(Sprite) || t == typeof(Material) || t == typeof(Mesh) || t == typeof(AudioClip);

        /// <summary>
        /// What a scene file would have set: a null GameObject or Transform field gets a child named
        /// after the field, an engine component field a child carrying that component, a field of one
        /// of the game's component types the scene's object of that type (else such a child), an art
        /// field a blank placeholder, and arrays, lists, strings and serializable classes empty values.
        /// </summary>
        internal static void Fill(Component c)
        {
            // In Unity, a reference left unassigned in the scene stays null. Here it gets a new
            // child object, a found component or a blank placeholder, so code that checks such a
            // field for null sees a value.
            if (c.filled || c.destroyed) return;
            c.filled = true;
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(GameObject)) value = Child(c, f.Name).gameObject;
                else if (t == typeof(Transform) || t == typeof(RectTransform)) value = Child(c, f.Name);
                else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                {
                    // The object's own tree first (a prefab's references stay inside it), then the scene.
                    var own = c.transform.root.SelfAndDescendants().Select(x => x.gameObject);
                    var scene = c.gameObject.isAsset ? Enumerable.Empty<GameObject>() : objects.Where(g => !g.destroyed && !g.isAsset);
                    if (t.Assembly != typeof(EngineHost).Assembly)
                        value = own.Concat(scene).SelectMany(g => g.components).FirstOrDefault(x => t.IsInstanceOfType(x) && !x.destroyed);
                    value ??= Child(c, f.Name).gameObject.AddComponent(t);
                }
                else if (IsAssetType(t) && !t.IsAbstract) value = Placeholder(t, f.Name);
                else value = EmptyValue(t, 0);
                if (value != null) f.SetValue(c, value);
            }
        }

        static Transform Child(Component owner, string name)
        {
            var go = new GameObject(name);
            go.isAsset = owner.gameObject.isAsset;
            go.transform.SetParent(owner.transform, false);
            return go.transform;
        }

        internal static Object Placeholder(Type t, string name)
        {
            Object o = t == typeof(Sprite) ? Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f))
                : typeof(Texture).IsAssignableFrom(t) ? new Texture2D(4, 4)
                : (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        internal static object EmptyValue(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (depth > 7 || !t.IsClass || t.IsAbstract || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return null;
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = Activator.CreateInstance(t);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(IsSerialized))
                if (f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(o, EmptyValue(f.FieldType, depth + 1));
            return o;
        }

        #endregion

        #region Instantiate

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, from.GetType(), map, from.GetType().Assembly == typeof(EngineHost).Assembly);
            foreach (var c in root.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).ToArray())
                c.filled = true;
            if (root.activeInHierarchy) ActiveChanged(root, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.selfActive = false;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            if (src.transform is RectTransform sr && go.transform is RectTransform dr)
            {
                dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot;
            }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabledRaw = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray())
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            go.selfActive = src.selfActive;
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, bool allFields)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || (!allFields && !IsSerialized(f))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, allFields, 0));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool shallow, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object) return v;
            if (v is Events.UnityEventBase ev) return ev.CloneFor(map);
            if (shallow || depth > 7) return v;
            Type t = v.GetType();
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, false, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, false, depth + 1));
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
            {
                var o = Activator.CreateInstance(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(IsSerialized))
                    f.SetValue(o, CopyValue(f.GetValue(v), map, false, depth + 1));
                return o;
            }
            return v;
        }

        #endregion
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float until;
        int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal void Stop() { done = true; owner.routines.Remove(this); }

        bool Ready(EngineHost.Phase phase)
        {
            if (phase == EngineHost.Phase.Update && Time.frameCount <= yieldFrame) return false;
            switch (waitFor)
            {
                case null: return phase == EngineHost.Phase.Update;
                case WaitForSeconds _: return phase == EngineHost.Phase.Update && Time.time >= until - 1e-5f;
                case WaitForSecondsRealtime _: return phase == EngineHost.Phase.Update && Time.realtimeSinceStartup >= until - 1e-5f;
                case WaitForEndOfFrame _: return phase == EngineHost.Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == EngineHost.Phase.Fixed;
                case Coroutine c: return c.done && phase == EngineHost.Phase.Update;
                case CustomYieldInstruction cy: return phase == EngineHost.Phase.Update && !cy.keepWaiting;
                default: return phase == EngineHost.Phase.Update;
            }
        }

        internal void Step(EngineHost.Phase phase)
        {
            if (done || (phase != EngineHost.Phase.Start && !Ready(phase))) return;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds ws) until = Time.time + ws.seconds;
                else if (y is WaitForSecondsRealtime wr) until = Time.realtimeSinceStartup + wr.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForFixedUpdate { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        /// <summary>
        /// Always false here; the wait is kept by Coroutine.Ready, which compares
        /// realtimeSinceStartup with the end time. Polling keepWaiting outside a coroutine
        /// therefore does not wait, as it would in Unity.
        /// </summary>
        public override bool keepWaiting => false;
    }

    public static class Time
    {
        static float scaledDelta, unscaledDelta;
        internal static bool inFixedStep;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        /// <summary>
        /// Fixed at 0.02 seconds and read-only here, whereas Unity lets a script set it. With the
        /// default FrameTime of 1/30, the first frame (time 0.0333) runs one fixed step to 0.02,
        /// and the second (time 0.0667) runs two more, to 0.04 and 0.06.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Equal to unscaledTime, which grows by exactly FrameTime per frame rather than by the
        /// wall clock as in Unity. A frame that takes long to run still counts as one FrameTime.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            scaledDelta = dt * timeScale;
            unscaledTime += dt;
            time += scaledDelta;
        }
        internal static void Reset() { time = unscaledTime = fixedTime = 0; frameCount = 0; timeScale = 1; }
    }
}
