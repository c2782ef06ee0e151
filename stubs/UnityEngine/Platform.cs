// Stand-in for Unity's Time, Application, Screen, Input, Debug, PlayerPrefs, Resources and JsonUtility:
// only what src/ uses. The host (Player, tests) gives input through Engine.Tap/Touch/Drag.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }
        internal static void Advance(float step)
        {
            unscaledDeltaTime = step; deltaTime = step * timeScale;
            time += deltaTime; unscaledTime += step;
        }
        internal static void ResetClock() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; timeScale = 1f; frameCount = 0; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Spanish, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        internal static bool quitRequested;
        /// <summary>
        /// The platform is fixed to Android in this stub, whereas Unity reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Chinese and Japanese UI cultures are told apart here, and every other
                // culture gives English; Unity reports the system's own language, such as French
                // or German.
                var c = CultureInfo.CurrentUICulture.Name;
                if (c == "zh-TW" || c == "zh-HK" || c == "zh-Hant") return SystemLanguage.ChineseTraditional;
                if (c.StartsWith("zh")) return SystemLanguage.ChineseSimplified;
                if (c.StartsWith("ja")) return SystemLanguage.Japanese;
                return SystemLanguage.English;
            }
        }
        public static string persistentDataPath
        {
            get
            {
                // Unity gives a fixed per-platform folder; this stub takes the GAME_DATA_PATH
                // environment variable or a PersistentData folder beside the build, and creates
                // the folder on every read.
                var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>Host: true once Quit() was called.</summary>
        public static bool isQuitRequested { get { return quitRequested; } }
        /// <summary>
        /// This stub only sets a flag and logs; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit() requested"); }
        /// <summary>
        /// No browser is opened: the URL is recorded in Engine.OpenedUrls and logged, where Unity
        /// opens it.
        /// </summary>
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); Debug.Log("Application.OpenURL " + url); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>Host: the screen's size in pixels.</summary>
        public static int width = 1920, height = 1080;
        /// <summary>
        /// The value is only stored, whereas in Unity setting it changes when the device may sleep.
        /// </summary>
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch? pending, current;
        static bool pendingOverUI;
        internal static bool overUI;
        static Vector3 mouse;

        internal static void Set(Vector2 position, TouchPhase phase, bool onUI) { pending = new Touch { position = position, phase = phase }; pendingOverUI = onUI; }
        internal static void BeginFrame()
        {
            current = pending; overUI = current.HasValue && pendingOverUI; pending = null;
            if (current.HasValue) mouse = current.Value.position;
        }
        internal static void Clear() { pending = current = null; overUI = pendingOverUI = false; mouse = Vector3.zero; }

        /// <summary>
        /// At most one touch exists at a time here, unlike Unity, which reports every finger on the
        /// screen.
        /// </summary>
        public static int touchCount { get { return current.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (!current.HasValue || index != 0) throw new ArgumentException("Index out of bounds.");
            return current.Value;
        }
        public static Touch[] touches { get { return current.HasValue ? new[] { current.Value } : new Touch[0]; } }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && current?.phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && current?.phase == TouchPhase.Ended; }
        public static bool GetMouseButton(int button) { return button == 0 && current.HasValue && current.Value.phase != TouchPhase.Ended; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The context object is ignored; in the Unity editor it marks the object the message
        /// belongs to.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var kv in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                    {
                        var e = kv.Value.AsArray();
                        string type = (string)e[0];
                        values[kv.Key] = type == "i" ? (object)(int)e[1] : type == "f" ? (object)(float)e[1] : (string)e[1];
                    }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        /// <summary>
        /// Changes reach the file only through Save (DeleteAll saves at once); Unity also writes
        /// PlayerPrefs when the application quits.
        /// </summary>
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void Save()
        {
            var o = new JsonObject();
            foreach (var kv in Values)
                o[kv.Key] = kv.Value is int i ? new JsonArray("i", i) : kv.Value is float f ? new JsonArray("f", f) : new JsonArray("s", (string)kv.Value);
            File.WriteAllText(FilePath, o.ToJsonString());
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Only a log line is written, and no image file is made, unlike Unity.
        /// </summary>
        public static void CaptureScreenshot(string filename) { Debug.Log("ScreenCapture.CaptureScreenshot " + filename); }
    }

    /// <summary>Unity's Resources: reads the Resources/ folder beside the build; path without extension.</summary>
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f))
            {
                var ext = Path.GetExtension(file).ToLowerInvariant();
                Object o;
                if (ext == ".prefab") o = LoadPrefab(file);
                else if (ext == ".png" || ext == ".jpg")
                {
                    var tex = Texture2D.FromFile(file);
                    o = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : (Object)tex;
                }
                else if (ext == ".wav" || ext == ".mp3" || ext == ".ogg") o = new AudioClip();
                else o = new TextAsset(File.ReadAllText(file));
                if (type.IsInstanceOfType(o)) { o.name = Path.GetFileNameWithoutExtension(file); return o; }
            }
            return null;
        }

        // A prefab: {"name":..,"active":true,"components":[{"type":"Name","fields":{..}}],"children":[..]}.
        // A field that points at an object of the tree names it by its path ("Child/Grandchild" or "." for the root),
        // with ":Type" for a component of that object. A UnityEvent field holds its persistent calls:
        // [{"target": "path:Type", "method": "Name"}]. The loaded prefab is an inactive-scene asset: Instantiate copies it.
        static GameObject LoadPrefab(string file)
        {
            if (prefabs.TryGetValue(file, out var cached) && cached) return cached;
            var json = JsonNode.Parse(File.ReadAllText(file));
            GameObject root = null;
            var fields = new List<(Component, JsonObject)>();
            var holder = new GameObject("Prefabs") { scene = Engine.DontDestroyScene };
            holder.activeSelfValue = false;
            Engine.Build(() => root = BuildNode(json.AsObject(), holder.transform, fields));
            foreach (var (c, f) in fields)
                foreach (var kv in f)
                {
                    var field = Engine.SerializedFields(c.GetType()).First(x => x.Name == kv.Key);
                    field.SetValue(c, FromNode(kv.Value, field.FieldType, root));
                }
            return prefabs[file] = root;
        }

        static GameObject BuildNode(JsonObject node, Transform parent, List<(Component, JsonObject)> fields)
        {
            var go = new GameObject((string)node["name"]);
            go.transform.SetParent(parent, false);
            go.activeSelfValue = node["active"] == null || (bool)node["active"];
            foreach (var c in node["components"]?.AsArray() ?? new JsonArray())
            {
                var type = FindType((string)c["type"]);
                var comp = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
                if (c["fields"] is JsonObject f) fields.Add((comp, f));
            }
            foreach (var child in node["children"]?.AsArray() ?? new JsonArray()) BuildNode(child.AsObject(), go.transform, fields);
            return go;
        }

        internal static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        internal static object FromNode(JsonNode node, Type type, GameObject root)
        {
            if (node == null) return null;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (Events.UnityEventBase)Activator.CreateInstance(type, true);
                foreach (var call in node.AsArray())
                    ev.persistent.Add(new KeyValuePair<Object, string>((Object)FromNode(call["target"], typeof(Object), root), (string)call["method"]));
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var path = ((string)node).Split(':');
                var t = path[0] == "." ? root.transform : root.transform.Find(path[0]);
                if (path.Length > 1) return t.GetComponent(FindType(path[1]));
                return type == typeof(GameObject) ? (object)t.gameObject : typeof(Component).IsAssignableFrom(type) ? t.GetComponent(type) : Load((string)node, type);
            }
            return JsonUtility.FromNode(node, type);
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return FromNode(JsonNode.Parse(json), type);
        }
        public static string ToJson(object obj) { return obj == null ? "" : ToNode(obj).ToJsonString(); }

        internal static object FromNode(JsonNode node, Type type)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return (string)node;
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type.IsPrimitive) return node.AsValue().Deserialize(type);
            if (type.IsArray)
            {
                var arr = node.AsArray();
                var a = Array.CreateInstance(type.GetElementType(), arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(FromNode(arr[i], type.GetElementType()), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in node.AsArray()) list.Add(FromNode(e, type.GetGenericArguments()[0]));
                return list;
            }
            object o = Activator.CreateInstance(type, true);
            foreach (var f in Engine.SerializedFields(type))
                if (node[f.Name] != null) f.SetValue(o, FromNode(node[f.Name], f.FieldType));
            return o;
        }

        static JsonNode ToNode(object v)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is string s) return JsonValue.Create(s);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt32(v));
            if (t.IsPrimitive) return JsonSerializer.SerializeToNode(v);
            if (v is IEnumerable e) { var a = new JsonArray(); foreach (var x in e) a.Add(ToNode(x)); return a; }
            var o = new JsonObject();
            foreach (var f in Engine.SerializedFields(t)) o[f.Name] = ToNode(f.GetValue(v));
            return o;
        }
    }
}
