// Stands in for the Unity engine: Resources (with prefab views), TextAsset, Debug, PlayerPrefs, Application, Screen, Input, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's resource loading, logging, saved preferences and device queries so game
    /// code can run outside the engine. Resources.Load reads views.txt under the resource root to
    /// build and cache prefab GameObjects from the listed component classes. It reads text files
    /// with known extensions as TextAssets and otherwise fabricates blank objects. PlayerPrefs
    /// keeps its values in a tab-separated file, and Application, Screen and SystemInfo mostly
    /// return fixed values.
    /// </summary>
    public class TextAsset : Object
    {
        byte[] data = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public static class Resources
    {
        static string root;
        static string viewsFrom;
        static Dictionary<string, string[]> views = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] textExts = { ".xml", ".txt", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };

        /// The root Resources/ folder (settable by the host).
        public static string RootPath
        {
            get { return root ?? (root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources")); }
            set { root = value; prefabs.Clear(); }
        }
        static string FindRoot(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources", "setting"))) return Path.Combine(d.FullName, "Resources");
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            var leaf = path.Substring(path.LastIndexOf('/') + 1);
            var line = Line(path);
            var assetType = line != null && line.Length == 1 ? typeof(Object).Assembly.GetType("UnityEngine." + line[0]) : null;
            if (assetType != null && !typeof(Component).IsAssignableFrom(assetType) && assetType != typeof(GameObject))
                return type.IsAssignableFrom(assetType) ? Blank(assetType, leaf) : null;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = Prefab(path);
                if (prefab != null) return type == typeof(Object) || type == typeof(GameObject) ? prefab : (Object)prefab.GetComponent(type);
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var file = textExts.Select(e => Path.Combine(RootPath, path + e)).FirstOrDefault(File.Exists);
                if (file != null) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                if (type == typeof(TextAsset)) return null;
            }
            // Where no prefab or text file matches, this stub builds a new empty GameObject, or
            // one carrying the requested component, and the last fallback creates a blank instance
            // of any other type. Unity's Resources.Load returns null when nothing exists at the
            // path.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                EngineLoop.buildingAssets++;
                try
                {
                    var g = new GameObject(leaf);
                    if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return g.AddComponent(type);
                    return typeof(Component).IsAssignableFrom(type) ? null : g;
                }
                finally { EngineLoop.buildingAssets--; }
            }
            return Blank(type, leaf);
        }
        static Object Blank(Type type, string name)
        {
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { loaded = Load(path, type) }; }
        /// <summary>
        /// LoadAll always returns an empty array in this stub, unlike Unity, which returns every
        /// asset under the folder.
        /// </summary>
        public static Object[] LoadAll(string path) { return new Object[0]; }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        public static void UnloadAsset(Object assetToUnload) { }

        static void ReadViews()
        {
            var file = Path.Combine(RootPath, "views.txt");
            if (viewsFrom == file) return;
            viewsFrom = file;
            views = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(file)) return;
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || eq < 0) continue;
                views[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            }
        }

        /// The views.txt line for a path: an exact key, else the longest key ending in '*' that prefixes it.
        static string[] Line(string path)
        {
            ReadViews();
            string[] classes;
            if (views.TryGetValue(path, out classes)) return classes;
            var key = views.Keys.Where(k => k.EndsWith("*") && path.StartsWith(k.Substring(0, k.Length - 1), StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(k => k.Length).FirstOrDefault();
            return key == null ? null : views[key];
        }

        /// A prefab listed in views.txt: its components, then its details (ViewDetails: inner lines, blank children for unset object fields).
        static GameObject Prefab(string path)
        {
            ReadViews();
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab) && prefab) return prefab;
            var classes = Line(path);
            if (classes == null) return null;
            EngineLoop.buildingAssets++;
            try
            {
                prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                foreach (var cls in classes)
                {
                    var t = EngineLoop.FindType(cls);
                    if (t == null) { Debug.LogWarning("views.txt: no component class " + cls); continue; }
                    prefab.AddComponent(t);
                }
                ViewDetails.Apply(prefab, path, views);
            }
            finally { EngineLoop.buildingAssets--; }
            return prefabs[path] = prefab;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here, whereas Unity reports whether the player is a development build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        static void Write(string kind, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(kind + text.Replace("\r", "").Replace("\n", " | "));
        }
        public static void Log(object message) { Write("[Log] ", message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write("[Error] ", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("[Exception] ", exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, object>();
                if (File.Exists(loadedFrom))
                    foreach (var line in File.ReadAllLines(loadedFrom))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var v = Unesc(p[2]);
                        values[Unesc(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }
        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            var lines = Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Esc(kv.Key) + "\t" +
                Esc(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString()));
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

    public static class Application
    {
        static string persistent;
        /// Set by Quit(); the host reads it to stop its frame loop.
        public static bool isQuitting { get; set; }
        public static string persistentDataPath
        {
            get { return persistent ?? (persistent = Path.Combine(Path.GetTempPath(), "unity_persistent")); }
            set { persistent = value; }
        }
        public static string dataPath { get { return Resources.RootPath; } }
        public static string streamingAssetsPath { get { return Path.Combine(Resources.RootPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        /// <summary>
        /// Settable and Android by default in this stub, whereas Unity's platform is read-only and
        /// reports the real runtime.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "4.6.0"; } }
        /// <summary>
        /// Only logs the address, whereas Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// <summary>
        /// Only sets isQuitting and sends OnApplicationQuit to every MonoBehaviour it finds. Unlike
        /// Unity, the process keeps running until the host ends its loop.
        /// </summary>
        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Debug.Log("Application.Quit");
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) EngineLoop.Call(b, "OnApplicationQuit");
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get { return 160f; } }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Applies the new size at once, whereas Unity switches resolution when the current frame
        /// finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// All four values are fixed here, unlike Unity, which reports the running device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "0123456789abcdef0123456789abcdef"; } }
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string operatingSystem { get { return "Android OS"; } }
        public static int systemMemorySize { get { return 2048; } }
    }
}
