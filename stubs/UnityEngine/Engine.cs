// Stand-in for Unity's player loop: the host's side of the engine (not a Unity API).
// The host (the Player, a test) builds a scene's objects, then calls Step() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static List<MonoBehaviour> deferred;
        internal static string activeScene = "";
        internal static string loadingScene;
        internal static string SceneForNewObjects { get { return loadingScene ?? activeScene; } }

        static readonly List<Action> later = new List<Action>();
        /// <summary>Runs at the start of the next frame, as a message from the platform arrives.</summary>
        internal static void Later(Action a) { later.Add(a); }


        /// <summary>When true, an exception thrown by a script is rethrown instead of only logged.</summary>
        public static bool ThrowExceptions;
        /// <summary>URLs asked of the platform by Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>A clean engine: every object gone without messages, time, input and scene reset.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); later.Clear(); coroutines.Clear(); destroys.Clear(); loads.Clear();
            deferred = null; loadingScene = null; activeScene = "";
            OpenedUrls.Clear();
            Time.ResetClock();
            Input.Clear();
            Application.quitRequested = false;
            SceneManager.ClearHandlers();
            AndroidActivity.Reset();
        }

        /// <summary>Builds objects as a scene file would: Awake and OnEnable run after build, once fields are set.</summary>
        public static void Build(Action build)
        {
            if (deferred != null) { build(); return; }
            deferred = new List<MonoBehaviour>();
            try { build(); }
            finally
            {
                var list = deferred; deferred = null;
                foreach (var mb in list) FillSerialized(mb);
                foreach (var mb in list) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        /// <summary>Loads a scene at once, as the player does with the first scene before the first frame.</summary>
        public static void Load(string sceneName) { LoadNow(new AsyncOperation { sceneName = sceneName, mode = LoadSceneMode.Single }); }

        /// <summary>As Unity's loader: a serialized field left null gets "", an empty list or array, or a new instance.</summary>
        static void FillSerialized(object o)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsClass && (t.IsDefined(typeof(SerializableAttribute), false) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && !t.IsAbstract)
                    f.SetValue(o, Activator.CreateInstance(t, true));
            }
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            var arrived = later.ToList(); later.Clear();
            foreach (var a in arrived) a();
            foreach (var mb in Live()) if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; CallMaybeCoroutine(mb, "Start"); }
            // FixedUpdate and the rigidbody step run exactly once in each frame that has a
            // positive deltaTime. Unity runs them at fixedDeltaTime, which can mean none or
            // several in one frame.
            if (Time.deltaTime > 0)
            {
                foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
                Rigidbody.Simulate();
            }
            foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            RunCoroutines(false);
            foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            RunCoroutines(true);
            EndOfFrame();
            Time.frameCount++;
        }

        /// <summary>One frame with the touch (and the first finger's mouse emulation) at a screen point.</summary>
        public static void Touch(Vector2 screenPoint, TouchPhase phase, bool onUI = false) { Input.Set(screenPoint, phase, onUI); Step(); }
        /// <summary>A tap: Began on one frame, Ended on the next.</summary>
        public static void Tap(Vector2 screenPoint, bool onUI = false) { Touch(screenPoint, TouchPhase.Began, onUI); Touch(screenPoint, TouchPhase.Ended, onUI); }
        /// <summary>A drag: Began, Moved frames along the line, Ended.</summary>
        public static void Drag(Vector2 from, Vector2 to, int moves = 10)
        {
            Touch(from, TouchPhase.Began);
            for (int i = 1; i <= moves; i++)
            {
                float k = (float)i / moves;
                Touch(new Vector2(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k), TouchPhase.Moved);
            }
            Touch(to, TouchPhase.Ended);
        }

        /// <summary>Runs frames for the given scaled or unscaled seconds of game time.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < seconds; t += deltaTime) Step(deltaTime);
        }

        /// <summary>Ends the run as Unity does at quit: OnApplicationQuit to every script, PlayerPrefs saved.</summary>
        public static void Quit()
        {
            foreach (var mb in Live()) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void EndOfFrame()
        {
            foreach (var d in destroys.ToList())
                if (Time.time >= d.Value) { destroys.Remove(d); DestroyNow(d.Key); }
            // A queued load runs whole at the end of the frame that queued it, so yielding its
            // AsyncOperation waits one frame; in Unity an asynchronous load can take several
            // frames.
            foreach (var op in loads.ToList())
            {
                loads.Remove(op);
                LoadNow(op);
            }
        }

        static void LoadNow(AsyncOperation op)
        {
            if (op.mode == LoadSceneMode.Single)
            {
                foreach (var go in objects.Where(o => o.transform.parent == null && o.scene != DontDestroyScene).ToList()) DestroyNow(go);
                activeScene = op.sceneName;
            }
            loadingScene = op.sceneName;
            try { Build(() => SceneManager.RaiseLoaded(new Scene(op.sceneName), op.mode)); }
            finally { loadingScene = null; }
            op.isDone = true;
        }

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation { sceneName = name, mode = mode };
            loads.Add(op);
            return op;
        }

        internal static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToList())
                foreach (var c in go.components.ToList()) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            return objects.Where(o => !o.destroyed && o.activeInHierarchy)
                .SelectMany(o => o.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)))
                .ToList();
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform) foreach (var g in Tree(child.gameObject)) yield return g;
        }

        // ---- lifecycle ----
        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (deferred != null) { deferred.Add(mb); return; }
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, "OnEnable");
        }

        internal static HashSet<MonoBehaviour> ActiveBehaviours(GameObject go)
        {
            return new HashSet<MonoBehaviour>(Tree(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.isActiveAndEnabled));
        }

        internal static void ActivationChanged(GameObject go, HashSet<MonoBehaviour> before)
        {
            if (deferred != null) return;
            foreach (var mb in Tree(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (mb.destroyed) continue;
                bool now = mb.isActiveAndEnabled;
                if (mb.gameObject.activeInHierarchy && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (now && !before.Contains(mb)) Call(mb, "OnEnable");
                else if (!now && before.Contains(mb)) Call(mb, "OnDisable");
                if (!mb.gameObject.activeInHierarchy) foreach (var co in mb.coroutines) co.done = true;
            }
        }

        internal static void EnabledChanged(Behaviour b, bool was)
        {
            if (!(b is MonoBehaviour mb) || deferred != null || !mb.awoken) return;
            if (mb.isActiveAndEnabled && !was) Call(mb, "OnEnable");
            else if (!mb.isActiveAndEnabled && was) Call(mb, "OnDisable");
        }

        // ---- destroy and clone ----
        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
                foreach (var co in mb.coroutines) co.done = true;
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject || original is Component)
            {
                var srcGo = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                GameObject copy = null;
                Build(() =>
                {
                    copy = CopyTree(srcGo, parent, map);
                    copy.name = srcGo.name + "(Clone)";
                    foreach (var pair in map.ToList())
                        if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                });
                return map[original];
            }
            var o = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, o, new Dictionary<Object, Object>());
            o.name = original.name + "(Clone)";
            return o;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
                map[c] = go.GetComponent(c.GetType()) is Component existing && !map.ContainsValue(existing) ? existing : go.AddComponent(c.GetType());
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Transform child in src.transform) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Fields Unity serializes: public or [SerializeField], not static, not [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                object v = CloneValue(f.GetValue(from), f.FieldType, map, out bool ok);
                if (ok) f.SetValue(to, v);
            }
            if (from is Transform ft && to is Transform tt) { tt.localPosition = ft.localPosition; tt.localRotation = ft.localRotation; tt.localScale = ft.localScale; }
            if (from is Behaviour fb && to is Behaviour tb) tb.enabledValue = fb.enabledValue;
        }

        static object CloneValue(object v, Type type, Dictionary<Object, Object> map, out bool ok)
        {
            ok = true;
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), t.GetElementType(), map, out _), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(CloneValue(e, t.GetGenericArguments()[0], map, out _));
                return list;
            }
            if (v is Events.UnityEventBase ev)
            {
                var copy = (Events.UnityEventBase)Activator.CreateInstance(t, true);
                foreach (var call in ev.persistent)
                    copy.persistent.Add(new KeyValuePair<Object, string>(call.Key != null && map.TryGetValue(call.Key, out var target) ? target : call.Key, call.Value));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
            {
                var copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map);
                return copy;
            }
            ok = false;
            return null;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out var found)) return found;
            MethodInfo best = null;
            for (var t = type; t != null && best == null; t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
                best = all.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault();
            }
            return methods[(type, name, withArg)] = best;
        }

        internal static object Call(object target, string name, object arg = null, bool withArg = false)
        {
            var m = FindMethod(target.GetType(), name, withArg);
            if (m == null) return null;
            var ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return null;
            try { return m.Invoke(target, ps.Length == 1 ? new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) } : null); }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
                if (ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        static void CallMaybeCoroutine(MonoBehaviour mb, string name)
        {
            if (Call(mb, name) is IEnumerator routine) StartCoroutine(mb, routine, null);
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                var m = FindMethod(mb.GetType(), name, value != null);
                if (m == null) continue;
                var ps = m.GetParameters();
                if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value)) continue;
                any = true;
                if (Call(mb, name, value, value != null) is IEnumerator routine) StartCoroutine(mb, routine, name);
            }
            return any;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogError(e.ToString());
                if (ThrowExceptions) throw;
                return;
            }
            if (!more || co.done) { Finish(co); return; }
            var y = co.routine.Current;
            co.frame = Time.frameCount; co.until = null; co.endOfFrame = false;
            switch (y)
            {
                case WaitForSeconds w: float at = Time.time + w.seconds; co.until = () => Time.time >= at; break;
                case WaitForEndOfFrame _: co.endOfFrame = true; break;
                case Coroutine c: co.until = () => c.done; break;
                case IEnumerator nested: var child = StartCoroutine(co.owner, nested, null); co.until = () => child.done; break;
                case AsyncOperation op: co.until = () => op.isDone; break;
                case WaitForSecondsRealtime r: float rat = Time.unscaledTime + r.waitTime; co.until = () => Time.unscaledTime >= rat; break;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            co.owner.coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (co.endOfFrame != endOfFrame) continue;
                bool ready = co.until != null ? co.until() : endOfFrame || co.frame < Time.frameCount;
                if (ready) Advance(co);
            }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done, endOfFrame;
        internal int frame;
        internal Func<bool> until;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal LoadSceneMode mode;
        public bool isDone { get; internal set; }
    }
}
