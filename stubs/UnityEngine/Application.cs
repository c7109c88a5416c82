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
                // The path comes from UNITY_PERSISTENT_DATA_PATH or a fixed folder under the home
                // folder and is created on each read, not derived from company and product names
                // as in Unity.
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

        public static string version => "0.96b";
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static event Func<bool> wantsToQuit;
        /// <summary>Set once Quit went through (no wantsToQuit handler returned false).</summary>
        public static bool isQuitRequested { get; private set; }

        internal static void ResetState() => isQuitRequested = false;

        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);

        public static void Quit()
        {
            bool quit = true;
            if (wantsToQuit != null)
                foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
                    quit &= handler();
            if (!quit) return;
            // Only this flag is set and a line printed; the process keeps running, unlike a Unity
            // player, which closes.
            isQuitRequested = true;
            Console.Out.WriteLine("Application.Quit");
        }

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation(true);
        public static bool HasUserAuthorization(UserAuthorization mode) => WebCamTexture.devices.Length > 0;
    }

    public static partial class Screen
    {
        public static int width { get; private set; } = 1600;
        public static int height { get; private set; } = 900;

        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            // The size changes at once and the mode is ignored; Unity applies a new resolution
            // only after the current frame.
            width = w;
            height = h;
        }

        internal static void ResetState() => SetResolution(1600, 900, FullScreenMode.Windowed);
    }

    public static partial class PlayerPrefs
    {
        private static Dictionary<string, string> _store;
        private static string _path;

        private static Dictionary<string, string> Data
        {
            get
            {
                string p = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_store == null || p != _path)
                {
                    _path = p;
                    _store = File.Exists(p) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(p)) : new Dictionary<string, string>();
                }
                return _store;
            }
        }

        internal static void ResetState() => _store = null;

        public static void SetString(string key, string value)
        {
            Data[key] = value;
            // Each SetString rewrites the whole JSON file, whereas Unity writes prefs to disk on
            // PlayerPrefs.Save or on quit.
            File.WriteAllText(_path, JsonSerializer.Serialize(_store));
        }
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
    }

    public static partial class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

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
        public static void LogWarning(object message) => Write(message);
        public static void LogError(object message) => Write(message);
        public static void LogException(Exception exception) => Write(exception);
        /// <summary>Lines are drawn in the editor's scene view only; a player draws nothing.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }
}
