// Stand-in of Unity's Debug, Application, PlayerPrefs, SystemInfo and Screen: logs go to an event the host prints,
// PlayerPrefs live in a JSON file under persistentDataPath, device values come from UnityEngine.StandIn.Device.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        // Every log line; nothing is written to the console unless the host prints these.
        public static event Action<string> onLog;

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }

        private static void Write(string prefix, object message)
        {
            onLog?.Invoke(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    public static class Application
    {
        // What the game asked for, for tests and the host (they may reset it).
        public static string LastOpenedUrl { get; set; }
        public static bool IsQuitRequested { get; set; }

        public static string dataPath { get { return StandIn.Engine.AssetsPath; } }
        public static string persistentDataPath { get { return StandIn.Paths.PersistentDataPath; } }
        public static string productName { get { return StandIn.Device.ProductName; } }
        public static string version { get { return StandIn.Device.Version; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }   // the stand-in plays an Android phone

        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            IsQuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class PlayerPrefs
    {
        private static readonly object sync = new object();
        private static string loadedFile;
        private static JObject values;

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, JTokenType.Integer, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, JTokenType.String, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetString(string key, string value) { Set(key, new JValue(value)); }

        public static void Save()
        {
            lock (sync) File.WriteAllText(loadedFile ?? FilePath(), Values().ToString());
        }

        private static T Get<T>(string key, JTokenType type, T defaultValue)
        {
            lock (sync)
            {
                JToken value = Values()[key];
                return value != null && value.Type == type ? value.ToObject<T>() : defaultValue;
            }
        }

        private static void Set(string key, JToken value)
        {
            lock (sync)
            {
                Values()[key] = value;
                Save();
            }
        }

        private static string FilePath() { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }

        // (Re)loads the file when persistentDataPath has changed.
        private static JObject Values()
        {
            string file = FilePath();
            if (values == null || file != loadedFile)
            {
                values = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
                loadedFile = file;
            }
            return values;
        }
    }

    public static class SystemInfo
    {
        private static string idFile;
        private static string id;

        // A stable id kept in a file under persistentDataPath (made once per folder).
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "DeviceId.txt");
                if (file != idFile)
                {
                    if (!File.Exists(file))
                        File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                    id = File.ReadAllText(file).Trim();
                    idFile = file;
                }
                return id;
            }
        }
    }

    public static class Screen
    {
        public static int width { get { return StandIn.Device.ScreenWidth; } }
        public static int height { get { return StandIn.Device.ScreenHeight; } }
    }
}

namespace UnityEngine.StandIn
{
    // Where the game's files live on this machine; tests may set PersistentDataPath (null = back to the default).
    public static class Paths
    {
        private static string persistentDataPath;

        // src/Assets: walk up from the program's folder to one holding src/Assets/Resources or src/Assets/Scenes.
        public static string AssetsPath
        {
            get
            {
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string assets = Path.Combine(dir.FullName, "src", "Assets");
                    if (Directory.Exists(Path.Combine(assets, "Resources")) || Directory.Exists(Path.Combine(assets, "Scenes")))
                        return assets;
                }
                return null;
            }
        }

        // Env var LIGA_PERSISTENT_PATH, else <temp>/LigaPiratov/persistent; created on use.
        public static string PersistentDataPath
        {
            get
            {
                string path = persistentDataPath ?? Environment.GetEnvironmentVariable("LIGA_PERSISTENT_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.GetTempPath(), "LigaPiratov", "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
            set { persistentDataPath = value; }
        }
    }

    // The device the game runs on, as Application/Screen report it.
    public static class Device
    {
        public static string ProductName { get; } = "Liga Piratov";
        public static string Version { get; } = "1.0.0";
        public static int ScreenWidth { get; } = 1080;
        public static int ScreenHeight { get; } = 1920;
    }
}
