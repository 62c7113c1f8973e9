// Stand-in for Unity's runtime services: Time, Debug, Application, Screen, Input, PlayerPrefs,
// Resources, SystemInfo, Handheld. Settings come from environment variables (see README).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Here this only sums the dt values passed to Advance, so it moves only with frames.
        /// Unity's real-time clock keeps running between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Output("Warning: " + message); }
        public static void LogError(object message) { Engine.Output("Error: " + message); }
        /// <summary>
        /// Logs only the inner exception, when there is one, with just the first line of its stack
        /// trace. Unity logs the exception it is given.
        /// </summary>
        public static void LogException(Exception e)
        {
            Exception inner = e.InnerException ?? e;
            string at = (inner.StackTrace ?? "").Split('\n')[0].Trim();
            Engine.Output(inner.GetType().Name + ": " + inner.Message + " " + at);
        }
    }

    public enum SystemLanguage { Japanese, English, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public class AsyncOperation : YieldInstruction
    {
        internal int level;
        internal bool additive;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get { return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English; }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                return string.Equals(Environment.GetEnvironmentVariable("GAME_NETWORK"), "none", StringComparison.OrdinalIgnoreCase)
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        public static int loadedLevel { get { return Engine.LoadedLevel; } }

        public static void LoadLevel(string name) { LoadLevel(Engine.SceneIndex(name)); }
        public static void LoadLevel(int index) { queue(index, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return queue(Engine.SceneIndex(name), false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return queue(Engine.SceneIndex(name), true); }

        static AsyncOperation queue(int index, bool additive)
        {
            AsyncOperation op = new AsyncOperation { level = index, additive = additive };
            if (!Engine.HasScene(index)) { Debug.LogError("Level " + index + " couldn't be loaded"); op.isDone = true; return op; }
            Engine.loads.Add(op);
            return op;
        }

        public static bool CanStreamedLevelBeLoaded(string name) { return Engine.HasScene(name); }

        /// <summary>
        /// Only posts a notice here, while Unity opens the link.
        /// </summary>
        public static void OpenURL(string url) { Engine.Notice("OpenURL: " + url); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static int width { get { return size(0, 800); } }
        public static int height { get { return size(1, 480); } }

        static int size(int part, int fallback)
        {
            string[] parts = (Environment.GetEnvironmentVariable("GAME_SCREEN") ?? "").ToLowerInvariant().Split('x');
            return parts.Length == 2 && int.TryParse(parts[part], out int v) ? v : fallback;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Escape, Space, Return }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> current = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Vector2? finger;
        static bool ended;

        public static Touch[] touches { get { return current.ToArray(); } }
        public static int touchCount { get { return current.Count; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>The host's finger: down at a screen point (Began, then Moved while it stays).</summary>
        public static void SetTouch(float x, float y)
        {
            Vector2 p = new Vector2(x, y);
            Vector2 delta = finger.HasValue ? p - finger.Value : Vector2.zero;
            bool fresh = !finger.HasValue;
            finger = p;
            current.Clear();
            current.Add(new Touch { position = p, deltaPosition = delta, phase = fresh ? TouchPhase.Began : TouchPhase.Moved });
        }
        public static void ReleaseTouch()
        {
            if (!finger.HasValue) return;
            current.Clear();
            current.Add(new Touch { position = finger.Value, phase = TouchPhase.Ended });
            finger = null;
            ended = true;
        }
        public static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void EndFrame()
        {
            keys.Clear();
            if (ended) { current.Clear(); ended = false; return; }
            if (finger.HasValue)
            {
                current.Clear();
                current.Add(new Touch { position = finger.Value, phase = TouchPhase.Moved });
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string valuesFile;

        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> data
        {
            get
            {
                if (values != null && valuesFile == file) return values;    // read again when GAME_DATA_PATH names another folder
                values = new Dictionary<string, string>();
                valuesFile = file;
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                    }
                return values;
            }
        }

        /// <summary>
        /// Every set writes the whole file at once. Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void set(string key, string value) { data[key] = value; Save(); }

        public static void SetInt(string key, int value) { set(key, "i:" + value); }
        public static void SetFloat(string key, float value) { set(key, "f:" + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { set(key, "s:" + value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return data.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return data.TryGetValue(key, out string v) && v.StartsWith("f:") ? float.Parse(v.Substring(2), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return data.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }
        public static void DeleteAll() { data.Clear(); Save(); }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in data) lines.Add(kv.Key + "\t" + kv.Value.Replace("\n", "\\n"));
            File.WriteAllLines(file, lines);
        }

        /// <summary>Every key and value, sorted by key (the host's `prefs` command).</summary>
        public static SortedDictionary<string, string> All()
        {
            SortedDictionary<string, string> all = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, string> kv in data) all[kv.Key] = kv.Value.Substring(2);
            return all;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<string, Object>> art = new Dictionary<string, Func<string, Object>>();

        /// <summary>Folder that holds src/Assets/Resources beside the build.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Paths under this prefix load as a blank placeholder made by the factory.</summary>
        public static void RegisterArt(string prefix, Func<string, Object> make) { art[prefix] = make; }

        public static Object Load(string path)
        {
            GameObject prefab = Engine.Prefab(path);
            if (prefab != null) return prefab;
            foreach (string ext in new[] { ".txt", ".csv", ".bytes", "" })
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            foreach (KeyValuePair<string, Func<string, Object>> kv in art)
                if (path.StartsWith(kv.Key)) { Object o = kv.Value(path); o.name = Path.GetFileName(path); return o; }
            return null;
        }
        /// <summary>
        /// Returns an operation that is already done without unloading anything. Unity unloads
        /// unused assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string in this stub, whereas Unity reports the device's own system.
        /// </summary>
        public static string operatingSystem { get { return "Android OS 6.0.1 / API-23"; } }
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public static class Handheld
    {
        /// <summary>
        /// Empty in this stub. Unity stores the style that StartActivityIndicator then shows.
        /// </summary>
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { Engine.Notice("Handheld: activity indicator on"); }
        public static void StopActivityIndicator() { Engine.Notice("Handheld: activity indicator off"); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Only posts a notice and always returns Ok, whereas Unity sends the event to its
        /// analytics service.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, System.Collections.Generic.IDictionary<string, object> eventData)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("Analytics: " + customEventName);
            if (eventData != null) foreach (var kv in eventData) sb.Append(" " + kv.Key + "=" + kv.Value);
            Engine.Notice(sb.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
