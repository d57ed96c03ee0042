// Stand-in for the Unity engine (4.x API): Application, Time, Screen, Resolution, Debug, PlayerPrefs and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Hosting;

namespace UnityEngine
{
    /// <summary>
    /// Fixed answers replace what Unity reads from the device: the platform is always LinuxPlayer,
    /// the editor check is always false, and screen modes come from a built-in list.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
        WindowsEditor = 7, LinuxPlayer = 13
    }

    public enum ThreadPriority { BelowNormal = 1, Normal = 2 }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        public static string dataPath { get { return Engine.dataPath; } }
        public static string persistentDataPath { get { return Engine.persistentDataPath; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static bool isLoadingLevel { get { return Engine.LoadingLevel; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static void LoadLevel(int index) { Engine.QueueLevel(Engine.LevelName(index), false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.QueueLevel(levelName, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.QueueLevel(levelName, true); }

        public static void Quit() { Engine.QuitRequested = true; }

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
    }

    public sealed class Time
    {
        public static float time { get { return Engine.inFixedStep ? Engine.fixedTime : Engine.time; } }
        public static float deltaTime { get { return Engine.inFixedStep ? Engine.fixedDeltaTime : Engine.FrameTime * Engine.timeScale; } }
        public static float smoothDeltaTime { get { return Engine.FrameTime * Engine.timeScale; } }
        public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(value, 0f); } }
        public static float realtimeSinceStartup { get { return Engine.realTime; } }
        public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class Screen
    {
        static readonly int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };

        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;

        public static Resolution currentResolution
        {
            // Always 1920x1080 here; Unity reports the display's current mode.
            get { return new Resolution { width = 1920, height = 1080 }; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                // Built from the fixed table above; Unity lists the modes the monitor supports.
                Resolution[] all = new Resolution[sizes.GetLength(0)];
                for (int i = 0; i < all.Length; i++) all[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1] };
                return all;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public sealed class Debug
    {
        [ThreadStatic] static bool inCallback;

        /// <summary>
        /// Always false here; Unity answers true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Write(LogType.Log, message, ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
        public static void LogError(object message) { Write(LogType.Error, message, ""); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.LogCallback callback = Application.logCallback;
            if (callback == null || inCallback) return;
            inCallback = true;
            try { callback(text, stackTrace, type); }
            finally { inCallback = false; }
        }

        /// <summary>
        /// The draw calls have empty bodies; Unity shows these lines in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath
        {
            get { return string.IsNullOrEmpty(Engine.persistentDataPath) ? null : Path.Combine(Engine.persistentDataPath, "PlayerPrefs.txt"); }
        }

        internal static void Clear() { prefs = null; }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                string path = FilePath;
                if (path == null || !File.Exists(path)) return prefs;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
                    if (parts[0] == "i") prefs[key] = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    else if (parts[0] == "f") prefs[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    else prefs[key] = value;
                }
                return prefs;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }

        /// <summary>
        /// Only this call writes the file here; Unity also writes preferences to disk when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            string path = FilePath;
            if (path == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in Prefs)
            {
                string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string value = p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture);
                lines.Add(kind + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(value));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
        }
    }
}
