// Stand-in for the Unity engine's player loop: the host's side of the engine stand-in. It keeps
// the scene's objects, runs the life cycle (Awake, OnEnable, Start, FixedUpdate, Update,
// coroutines, LateUpdate, OnDisable, OnDestroy), 2D physics, deferred Destroy, Instantiate and
// scene loads, one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<(string name, SceneManagement.LoadSceneMode mode)> pendingLoads = new List<(string, SceneManagement.LoadSceneMode)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> building;

        /// <summary>Ticked once a frame after the coroutines, with the unscaled frame time.</summary>
        public static event Action<float> Tick;
        /// <summary>Raised by Reset so plain singletons can start over.</summary>
        public static event Action Resetting;

        public static RuntimePlatform Platform = RuntimePlatform.LinuxEditor;
        public const float FrameTime = 1f / 60f;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Destroys every object and clears the clock, for a fresh start in one process.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear(); pendingDestroy.Clear(); pendingLoads.Clear();
            Time.Reset();
            Tick = null;
            Resetting?.Invoke();
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void Start(string scene)
        {
            SceneManagement.SceneManager.LoadScene(scene);
            EndOfFrame();
        }

        /// <summary>Takes a built object out of the scene: a prefab that only Instantiate copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isAsset = true;
            roots.Remove(go);
            building?.Remove(go);
            return go;
        }

        public static IEnumerable<GameObject> Roots() { return roots.ToArray(); }
        public static IEnumerable<T> FindAll<T>(bool includeInactive = true)
        {
            return roots.ToArray().SelectMany(r => r.GetComponentsInChildren<T>(includeInactive));
        }

        public static void RunSeconds(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            var behaviours = Live().ToList();
            foreach (var b in behaviours) if (Runs(b) && !b.started) { b.started = true; Call(b, "Start"); }
            if (Time.deltaTime > 0)
            {
                // FixedUpdate and the physics step run once a frame with the frame's delta time,
                // whereas Unity runs them at its fixed time step, as many times per frame as the
                // elapsed time calls for.
                foreach (var b in behaviours) if (Runs(b)) Call(b, "FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            foreach (var b in behaviours) if (Runs(b) && b.started) Call(b, "Update");
            foreach (var b in Live().ToList())
                // Coroutines go on while their object is active, even with the component disabled.
                foreach (var co in b.coroutines.ToArray()) if (!b.destroyed && b.gameObject.activeInHierarchy && !co.done && Time.time >= co.resumeAt) Step(co);
            Tick?.Invoke(Time.unscaledDeltaTime);
            foreach (var a in FindAll<Animator>(false).ToList()) a.Advance(Time.deltaTime);
            foreach (var b in Live().ToList()) if (Runs(b) && b.started) Call(b, "LateUpdate");
            EndOfFrame();
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }
        static IEnumerable<MonoBehaviour> Live() { return FindAll<MonoBehaviour>(false); }

        internal static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is WaitForSeconds w) { co.resumeAt = Time.time + w.seconds; return; }
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Any other yielded value waits exactly one frame, whereas Unity gives some yield
                // instructions, such as WaitUntil, their own wait.
                co.resumeAt = 0;
                return;
            }
            co.done = true;
        }

        internal static void EndOfFrame()
        {
            foreach (var d in pendingDestroy.ToArray())
            {
                if (d.at > Time.time) continue;
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            while (pendingLoads.Count > 0)
            {
                var load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadNow(load.name, load.mode);
            }
        }

        internal static void QueueLoad(string name, SceneManagement.LoadSceneMode mode) { pendingLoads.Add((name, mode)); }

        static void LoadNow(string name, SceneManagement.LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            if (mode == SceneManagement.LoadSceneMode.Single)
                foreach (GameObject root in roots.ToArray()) if (!root.keptOnLoad) DestroyNow(root);
            building = new List<GameObject>();
            try { build(); }
            finally
            {
                var built = building;
                building = null;
                foreach (GameObject go in built) if (!go.destroyed && go.activeInHierarchy) Wake(go, false);
            }
        }

        internal static void Register(GameObject go)
        {
            roots.Add(go);
            building?.Add(go);
        }
        internal static void Root(GameObject go) { if (!go.isAsset && !roots.Contains(go)) roots.Add(go); }
        internal static void Unroot(GameObject go) { roots.Remove(go); }

        internal static void Added(Component c)
        {
            if (building == null && c is MonoBehaviour m && c.gameObject.activeInHierarchy) Awaken(m);
        }

        static void Awaken(MonoBehaviour m)
        {
            if (m.destroyed) return;
            if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
        }

        static void Wake(GameObject go, bool children)
        {
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour m && (!m.awoken || children)) Awaken(m);
            if (children) foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.selfActive) Wake(t.gameObject, true);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (building != null || go.isAsset) return;
            if (active) { Wake(go, true); return; }
            foreach (Transform t in go.transform.All())
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour m && m.awoken)
                    {
                        m.StopAllCoroutines();
                        if (m.enabled) Call(m, "OnDisable");
                    }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour m) || building != null || !b.gameObject.activeInHierarchy) return;
            if (enabled) Awaken(m);
            else if (m.awoken) Call(m, "OnDisable");
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) pendingDestroy.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.All().Reverse())
                    foreach (Component c in t.gameObject.components.ToArray()) DestroyComponent(c);
                foreach (Transform t in go.transform.All()) t.gameObject.destroyed = true;
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform)) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                if (m.awoken && m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnDisable");
                if (m.awoken) Call(m, "OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Calls a message method (any access) if the component's class has it.</summary>
        internal static bool Call(Component c, string method, object arg = null)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo mi))
            {
                for (Type t = type; t != null && mi == null; t = t.BaseType)
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                methods[(type, method)] = mi;
            }
            if (mi == null) return false;
            object result = mi.Invoke(c, mi.GetParameters().Length == 1 ? new[] { arg } : null);
            // Any message that returns an IEnumerator becomes a coroutine here, Awake and Update
            // included, while Unity starts one only for some messages, such as Start, and not for
            // Awake or Update.
            if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        /// <summary>
        /// Instantiate: copies the hierarchy and its serialized fields; references into the
        /// original's own hierarchy point at the copies.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, bool place = false, Vector3 position = default) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            var saved = building;
            building = null;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            Root(copy);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (place) copy.transform.position = position;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            building = saved;
            if (saved != null) saved.Add(copy);
            else if (copy.activeInHierarchy) Wake(copy, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            roots.Remove(copy);
            copy.tag = source.tag; copy.layer = source.layer; copy.selfActive = source.selfActive;
            // Only the local position is copied; Unity's Instantiate also copies rotation and
            // scale.
            copy.transform.localPosition = source.transform.localPosition;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.AddInternal((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentT = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).isEnabled = b.enabled;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Namespace == "UnityEngine" || t.Namespace?.StartsWith("UnityEngine.") == true || t.Namespace?.StartsWith("Spine") == true || t.Namespace?.StartsWith("TMPro") == true)
                        && !f.IsDefined(typeof(NonSerializedAttribute), true) && !f.IsInitOnly)
                        yield return f;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Events.UnityEventBase e:
                    var fresh = (Events.UnityEventBase)Activator.CreateInstance(value.GetType());
                    foreach (var (target, method) in e.persistent) fresh.persistent.Add(((Object)CopyValue(target, map), method));
                    return fresh;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsSerializable && type.Namespace == null)
            {
                object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                foreach (FieldInfo f in SerializedFields(type)) f.SetValue(clone, CopyValue(f.GetValue(value), map));
                return clone;
            }
            // Everything else is shared with the original: a [Serializable] class inside a
            // namespace, or a dictionary, ends up as the same instance in both, while Unity's
            // Instantiate gives the copy its own instance of such a class and leaves a dictionary
            // as the copy's field initializer set it.
            return value;
        }
    }
}
