// Stand-in for Unity's static services: Time, Debug, Application, Screen, SystemInfo,
// QualitySettings, PlayerPrefs (kept in a file), Resources (prefabs read from text files),
// SceneManager, and the import-only namespaces the scripts name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Warnings and errors go to standard output exactly as Log does, with no level attached,
        /// unlike Unity, which marks them as warnings and errors in its log.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void LogException(Exception e) { Console.WriteLine(e); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// Always reports Android, whatever machine runs it, unlike Unity, which reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Fixed at true, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Only prints the address, where Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// Prints and sets the host's quit flag instead of closing the application as Unity does in
        /// a player build.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); Host.quitRequested = true; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string, unlike Unity, which describes the device it runs on.
        /// </summary>
        public static string operatingSystem { get { return "Android OS 8.0.0 / API-26"; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Stays 1280 by 720 unless the host sets it, where Unity reports the real display size.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
        public static float shadowDistance { get; set; }
    }

    /// <summary>PlayerPrefs kept in memory and written to one file in the folder the host sets.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        internal static string folder = Path.Combine(Path.GetTempPath(), "playerprefs");

        static string FilePath { get { return Path.Combine(folder, "playerprefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t');
                    if (p.Length < 3) continue;
                    string key = Unescape(p[0]), val = Unescape(p[2]);
                    values[key] = p[1] == "int" ? (object)int.Parse(val) : p[1] == "float" ? (object)float.Parse(val, System.Globalization.CultureInfo.InvariantCulture) : val;
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(folder);
            var lines = Values.Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t"
                + Escape(p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString()));
            File.WriteAllLines(FilePath, lines);
        }
    }

    /// <summary>Loads the game's prefabs from the text files in the Resources folder beside the program.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
        static GameObject holder;

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab;
            if (!loaded.TryGetValue(path, out prefab))
            {
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".txt");
                if (!File.Exists(file)) return null;
                if (holder == null) { holder = new GameObject("Resources"); holder.isAsset = true; }
                prefab = PrefabText.Read(File.ReadAllLines(file), holder.transform);
                loaded[path] = prefab;
            }
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)) return prefab;
            return prefab.GetComponent(systemTypeInstance);
        }
    }

    public static class GUI
    {
        /// <summary>
        /// Both draw nothing here, unlike Unity, which draws the box or label when called from
        /// OnGUI.
        /// </summary>
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public void CallStatic(string methodName, params object[] args)
        {
            Console.WriteLine("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => "" + a)) + ")");
        }
        public void Dispose() { }
    }

    /// <summary>Stand-in for Unity's Android bridge: prints the call and does nothing else.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active = "", pending;

        internal static void Register(string name, Action build) { builders[name] = build; }
        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string sceneName) { pending = sceneName; }
        public static void LoadScene(int index) { pending = builders.Keys.ElementAt(index); }

        internal static void LoadNow(string sceneName)
        {
            pending = null;
            Engine.Clear();
            active = sceneName;
            Engine.loading++;
            try { builders[sceneName](); }
            finally { Engine.loading--; }
            foreach (GameObject root in Engine.roots.ToList())
                if (root.activeInHierarchy) Engine.Activate(root);
        }

        internal static void LoadPending() { if (pending != null) LoadNow(pending); }
    }
}

namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        readonly uint value;
        public NetworkInstanceId(uint value) { this.value = value; }
        public static NetworkInstanceId Invalid { get { return new NetworkInstanceId(uint.MaxValue); } }
        public uint Value { get { return value; } }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { if (!condition) throw new Exception("Assertion failed"); }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Stand-in for the Standard Assets' input wrapper, which the scripts import but do not call.</summary>
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return UnityEngine.Input.GetAxis(name); }
    }
}
