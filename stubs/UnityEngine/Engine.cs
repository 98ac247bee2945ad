// Stand-in for the Unity player loop: MonoBehaviour messages in Unity's order, coroutines, Invoke,
// Destroy at the end of the frame, Instantiate of whole trees, and scenes built by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Timer { public float at; public Action action; public MonoBehaviour owner; public string method; }
        internal static List<GameObject> objects = new List<GameObject>();
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Timer> timers = new List<Timer>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool buildingAsset;
        static int building;
        static List<Component> built = new List<Component>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<string> sceneOrder = new List<string>();
        static Dictionary<string, Func<Object>> assets = new Dictionary<string, Func<Object>>();
        static Dictionary<string, Object> loadedAssets = new Dictionary<string, Object>();
        internal static List<(string name, bool additive, AsyncOperation op)> pendingScenes = new List<(string, bool, AsyncOperation)>();
        static float fixedTime;

        public static string ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string CurrentScene = "";
        public static bool QuitRequested;
        public static List<Exception> Exceptions = new List<Exception>();
        public static event Action Updating;
        public static event Action<string> Logged;
        internal static void Log(string s) { if (Logged != null) Logged(s); else Console.WriteLine(s); }

        /// Static state of the engine, for a new boot in the same process.
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); timers.Clear(); coroutines.Clear();
            built.Clear(); scenes.Clear(); sceneOrder.Clear(); assets.Clear(); loadedAssets.Clear(); pendingScenes.Clear();
            building = 0; buildingAsset = false; fixedTime = 0; CurrentScene = ""; QuitRequested = false;
            Exceptions.Clear(); Updating = null; touching.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Input.Reset();
        }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; sceneOrder.Add(name); }
        public static void RegisterAsset(string path, Func<Object> builder) { assets[path] = builder; }
        public static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
        public static string SceneName(int index) { return sceneOrder[index]; }

        /// Creates objects whose components wake (Awake, OnEnable) only when the builder is done,
        /// as a scene's objects wake after all their fields are loaded.
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building == 0) Wake(built);
        }
        static void Wake(List<Component> list)
        {
            var all = list.ToList(); list.Clear();
            foreach (var c in all) if (c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) Awaken(mb);
        }
        internal static Object LoadAsset(string path)
        {
            Object o;
            if (loadedAssets.TryGetValue(path, out o)) return o;
            Func<Object> b;
            if (!assets.TryGetValue(path, out b)) return null;
            bool was = buildingAsset;
            buildingAsset = true;
            building++;
            try { o = b(); }
            finally { building--; buildingAsset = was; }
            built.RemoveAll(c => c.gameObject.asset);
            return loadedAssets[path] = o;
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && !c.gameObject.asset) behaviours.Add(mb);
            if (c.gameObject.asset) return;
            if (building > 0) { built.Add(c); return; }
            if (c is MonoBehaviour m && c.gameObject.activeInHierarchy) Awaken(m);
        }
        static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
            if (mb.enabledValue && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable", null);
        }
        internal static void ActivationChanged(GameObject go, bool active)
        {
            var list = new List<MonoBehaviour>();
            Gather(go.transform, list);
            foreach (var mb in list)
            {
                if (!mb.gameObject.activeInHierarchy == active) continue;
                if (active)
                {
                    if (building > 0 && !mb.awoken) { built.Add(mb); continue; }
                    if (!mb.awoken) Awaken(mb);
                    else if (mb.enabledValue) Call(mb, "OnEnable", null);
                }
                else if (mb.awoken)
                {
                    if (mb.enabledValue) Call(mb, "OnDisable", null);
                    foreach (var c in mb.coroutines) c.stopped = true;
                }
            }
        }
        static void Gather(Transform t, List<MonoBehaviour> list)
        {
            list.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
            foreach (var ch in t.children.ToArray()) Gather(ch, list);
        }

        static Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Find(Type t, string name)
        {
            MethodInfo m;
            if (methodCache.TryGetValue((t, name), out m)) return m;
            for (var ty = t; ty != null && m == null; ty = ty.BaseType)
                m = ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methodCache[(t, name)] = m;
        }
        public static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name) != null; }
        /// Calls a message by name as Unity does: a thrown exception is logged and the frame goes on.
        public static object Call(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                var r = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                // An Awake returning an IEnumerator is run as a coroutine here, while Unity does
                // not let Awake be a coroutine.
                if (r is IEnumerator e && (name == "Start" || name == "OnEnable" || name == "Awake")) return StartCoroutine(mb, e, name);
                return r;
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
            catch (Exception ex) { LogException(ex); }
            return null;
        }
        public static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
            catch (Exception ex) { LogException(ex); }
        }
        internal static void LogException(Exception ex)
        {
            Exceptions.Add(ex);
            Log("Exception: " + ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        internal static void Schedule(float delay, Action a, MonoBehaviour owner = null, string method = null)
        {
            timers.Add(new Timer { at = Time.time + delay, action = a, owner = owner, method = method });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = mb, method = method };
            c.stack.Push(routine);
            mb.coroutines.Add(c);
            coroutines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            while (!c.stopped && c.stack.Count > 0)
            {
                if (c.owner.destroyed) { c.stopped = true; break; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); c.stopped = true; break; }
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = y;
                c.started = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
            c.done = true;
            c.owner.coroutines.Remove(c);
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.until;
            if (w is Coroutine inner) return inner.done || inner.stopped;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.stopped || c.done) { coroutines.Remove(c); c.owner.coroutines.Remove(c); continue; }
                if (c.started == Time.frameCount && !endOfFrame) continue;
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        static void ForEachLive(string message, Func<MonoBehaviour, bool> filter = null)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.isActiveAndEnabled && (filter == null || filter(mb))) Call(mb, message, null);
        }
        static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var list = behaviours.Where(mb => !mb.started && !mb.destroyed && mb.awoken && mb.isActiveAndEnabled).ToArray();
                if (list.Length == 0) return;
                foreach (var mb in list) { mb.started = true; Call(mb, "Start", null); }
            }
        }

        /// Runs one frame of dt seconds of real time.
        public static void Tick(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            fixedTime += Time.deltaTime;
            // Unlike Unity, which caps the fixed steps per frame through Time.maximumDeltaTime,
            // this loop has no cap. With a fixedDeltaTime of 0.02, a Tick of 1 second runs about
            // 50 FixedUpdate and trigger passes in one frame.
            while (fixedTime >= Time.fixedDeltaTime) { fixedTime -= Time.fixedDeltaTime; ForEachLive("FixedUpdate", mb => mb.started); Triggers(); }
            Input.Dispatch();
            ForEachLive("Update", mb => mb.started);
            foreach (var t in timers.Where(t => t.at <= Time.time).ToArray()) { timers.Remove(t); Guard(t.action); }
            RunCoroutines(false);
            if (Updating != null) Guard(() => Updating());
            ForEachLive("LateUpdate", mb => mb.started);
            RunCoroutines(true);
            EndOfFrame();
            Input.EndFrame();
        }
        // Colliders are boxes of size × lossyScale around their object's position.
        static IEnumerable<Collider> Colliders()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToArray();
        }
        /// <summary>
        /// The object's rotation is ignored, so a rotated box is tested as if its edges lay along
        /// the world axes, unlike Unity's physics.
        /// </summary>
        static Vector3 Size(Collider a) { var l = a.transform.lossyScale; return new Vector3(Math.Abs(a.size.x * l.x), Math.Abs(a.size.y * l.y), Math.Abs(a.size.z * l.z)); }
        // Whether a's box and b's box overlap.
        static bool Overlap(Collider a, Collider b)
        {
            Vector3 c = a.transform.position, d = b.transform.position, s = (Size(a) + Size(b)) * 0.5f;
            return Math.Abs(d.x - c.x) <= s.x && Math.Abs(d.y - c.y) <= s.y && Math.Abs(d.z - c.z) <= s.z;
        }
        static void Send(GameObject go, string message, object arg = null)
        {
            // Only active and enabled behaviours get the message here, while Unity also sends
            // trigger messages to disabled MonoBehaviours.
            foreach (var mb in go.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Call(mb, message, arg);
        }
        // Trigger overlaps, each fixed step: OnTriggerEnter(other) to both sides when a trigger
        // collider starts to overlap a non-trigger one.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        /// <summary>
        /// Unlike Unity, no OnTriggerStay or OnTriggerExit is ever sent, and neither side needs a
        /// Rigidbody. Two trigger colliders that overlap are never reported.
        /// </summary>
        static void Triggers()
        {
            var all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var t in all.Where(c => c.isTrigger))
                foreach (var o in all.Where(c => !c.isTrigger && c.gameObject != t.gameObject && Overlap(t, c)))
                {
                    now.Add((t, o));
                    if (touching.Contains((t, o))) continue;
                    if (t && o) Send(t.gameObject, "OnTriggerEnter", o);
                    if (t && o) Send(o.gameObject, "OnTriggerEnter", t);
                }
            touching = now;
        }

        static void EndOfFrame()
        {
            // Scenes first: an object that destroys itself in Awake (a duplicate Main) is gone before any Start.
            foreach (var p in pendingScenes.ToArray())
            {
                // A held load leaves the operation's progress unchanged here, where Unity's
                // progress stops at 0.9 until allowSceneActivation turns true.
                if (p.op != null && !p.op.allowSceneActivation) continue;
                pendingScenes.Remove(p);
                LoadNow(p.name, p.additive);
                if (p.op != null) { p.op.progress = 1; p.op.isDone = true; }
            }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray(); pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) go.SetActive(false);
                DestroyTree(go.transform);
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                return;
            }
            if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.isActiveAndEnabled) Call(mb, "OnDisable", null);
                    Call(mb, "OnDestroy", null);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour m) behaviours.Remove(m);
                return;
            }
            o.destroyed = true;
        }
        static void DestroyTree(Transform t)
        {
            foreach (var ch in t.children.ToArray()) DestroyTree(ch);
            foreach (var c in t.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb) { if (mb.awoken) Call(mb, "OnDestroy", null); behaviours.Remove(mb); }
                c.destroyed = true;
            }
            t.gameObject.destroyed = true;
            objects.Remove(t.gameObject);
        }

        public static void LoadScene(string name, bool additive)
        {
            pendingScenes.Add((name, additive, null));
        }
        static void LoadNow(string name, bool additive)
        {
            Action builder;
            if (!scenes.TryGetValue(name, out builder)) { Log("Scene '" + name + "' couldn't be loaded: it is not registered."); return; }
            if (!additive)
            {
                foreach (var go in objects.Where(g => g.transform.parentValue == null && !g.keep && !g.destroyed).ToArray()) DestroyNow(go);
                CurrentScene = name;
            }
            Build(builder);
            if (!additive)
            {
                int index = SceneIndex(name);
                foreach (var mb in behaviours.ToArray())
                    if (!mb.destroyed && mb.awoken && mb.isActiveAndEnabled) Call(mb, "OnLevelWasLoaded", index);
            }
        }
        public static void LoadSceneNow(string name) { LoadNow(name, false); }

        static Dictionary<Object, Object> map;
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
            if (src == null) return original;
            map = new Dictionary<Object, Object>();
            bool was = buildingAsset;
            buildingAsset = false;
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(src.transform, null).gameObject;
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { building--; buildingAsset = was; }
            if (building == 0) Wake(built);
            var result = map[original];
            map = null;
            return result;
        }
        static Transform CloneTree(Transform t, Transform parent)
        {
            var go = new GameObject(t.gameObject.name, t is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = t.gameObject.tag; go.layer = t.gameObject.layer; go.activeSelfValue = t.gameObject.activeSelfValue;
            map[t.gameObject] = go; map[t] = go.transform;
            var nt = go.transform;
            nt.localPosition = t.localPosition; nt.localScale = t.localScale; nt.localRotation = t.localRotation;
            if (t is RectTransform rt) { var n = (RectTransform)nt; n.sizeDelta = rt.sizeDelta; n.anchorMin = rt.anchorMin; n.anchorMax = rt.anchorMax; n.pivot = rt.pivot; }
            if (parent != null) { nt.parentValue = parent; parent.children.Add(nt); }
            foreach (var c in t.gameObject.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                map[c] = nc;
                go.Attach(nc);
            }
            foreach (var ch in t.children) CloneTree(ch, nt);
            foreach (var nc in go.components) if (!(nc is Transform)) { if (nc is MonoBehaviour mb) behaviours.Add(mb); built.Add(nc); }
            return nt;
        }
        /// <summary>
        /// Every instance field is copied, private and non-serialized ones included. Unity's
        /// Instantiate copies only serialized fields and leaves the rest at their initializers.
        /// </summary>
        static void CopyFields(object from, object to)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CloneValue(f.GetValue(from)));
            }
        }
        static object CloneValue(object v)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var type = v.GetType();
            if (v is Array arr)
            {
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i)), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) nl.Add(CloneValue(item));
                return nl;
            }
            if (type.IsClass && type.IsSerializable && !(v is Delegate))
            {
                var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, CloneValue(f.GetValue(v)));
                return n;
            }
            // A delegate, or an instance of a class not marked Serializable, is shared by
            // reference between the original and the copy. Unity does not serialize such fields,
            // so its copy keeps the field's initializer instead.
            return v;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string method;
        internal object wait;
        internal float until;
        internal int started;
        internal bool stopped, done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone;
        public float progress;
        public bool allowSceneActivation = true;
    }
}
