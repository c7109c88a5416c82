// Stand-in for the Unity engine (UnityEngine.Application, Screen, PlayerPrefs, SystemInfo, Debug): folders from environment variables, prefs in a JSON file, logs on standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "VirtualStudio");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string streamingAssetsPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "StreamingAssets") : p;
            }
        }

        public static string dataPath => AppContext.BaseDirectory;
        public static string version => "0.96b";
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        /// <summary>Set once Quit went through (no wantsToQuit handler returned false).</summary>
        public static bool isQuitRequested { get; private set; }

        internal static void ResetState() => isQuitRequested = false;

        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            bool quit = true;
            if (wantsToQuit != null)
                foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
                    quit &= handler();
            if (!quit) return;
            isQuitRequested = true;
            quitting?.Invoke();
            Console.Out.WriteLine("Application.Quit");
        }

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation(true);
        public static bool HasUserAuthorization(UserAuthorization mode) => WebCamTexture.devices.Length > 0;
    }

    public static partial class Screen
    {
        public static int width { get; private set; } = 1600;
        public static int height { get; private set; } = 900;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static bool fullScreen { get => fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        public static float dpi => 96f;

        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            width = w;
            height = h;
            fullScreenMode = mode;
        }
        public static void SetResolution(int w, int h, bool fullscreen) => SetResolution(w, h, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);

        internal static void ResetState() => SetResolution(1600, 900, FullScreenMode.Windowed);
    }

    public static partial class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store _store;
        private static string _path;

        private static Store Data
        {
            get
            {
                string p = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_store == null || p != _path)
                {
                    _path = p;
                    _store = File.Exists(p) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(p)) : new Store();
                }
                return _store;
            }
        }

        internal static void ResetState() => _store = null;

        private static void Set<T>(Dictionary<string, T> map, string key, T value)
        {
            Store s = Data;
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
            map[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Data.floats, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Store s = Data;
            if (s.ints.Remove(key) | s.floats.Remove(key) | s.strings.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            _store = new Store();
            Save();
        }

        public static void Save()
        {
            Store s = Data;
            File.WriteAllText(_path, JsonSerializer.Serialize(s));
        }
    }

    public static partial class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;

        public static string deviceUniqueIdentifier
        {
            get
            {
                foreach (string p in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    if (File.Exists(p) && File.ReadAllText(p).Trim() is string id && id.Length > 0) return id;
                return unsupportedIdentifier;
            }
        }
    }

    public static partial class Debug
    {
        private static void Write(object message) => Console.Out.WriteLine(message ?? "Null");

        public static void Log(object message) => Write(message);
        public static void Log(object message, Object context) => Write(message);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogWarning(object message) => Write(message);
        public static void LogWarning(object message, Object context) => Write(message);
        public static void LogError(object message) => Write(message);
        public static void LogError(object message, Object context) => Write(message);
        public static void LogException(Exception exception) => Write(exception);
        /// <summary>Lines are drawn in the editor's scene view only; a player draws nothing.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }
}
