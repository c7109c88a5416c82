// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builder actions registered by the host and loaded on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public string name { get; internal set; }
    }

    public static partial class SceneManager
    {
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static string _pending;
        private static string _active = "";

        /// <summary>Makes a scene loadable by name; build creates its objects.</summary>
        public static void Register(string name, Action build) => _scenes[name] = build;

        public static void LoadScene(string sceneName)
        {
            if (_scenes.ContainsKey(sceneName)) _pending = sceneName;
            else Debug.LogError($"Scene '{sceneName}' is not in this build");
        }

        /// <summary>
        /// In this stub nothing is unloaded and the operation comes back already finished. Unity
        /// removes the named scene's objects.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) => new AsyncOperation(true);
        public static Scene GetActiveScene() => new Scene { name = _active };

        internal static void RunPendingLoad()
        {
            if (_pending == null) return;
            string name = _pending;
            _pending = null;
            foreach (GameObject go in EngineHost.Objects)
                if (go.transform.parent == null && !go._dontDestroyOnLoad) Object.DestroyImmediate(go);
            _active = name;
            EngineHost.Load(_scenes[name]);
            Debug.Log($"Loaded scene: {name}");
        }

        internal static void ResetState()
        {
            _pending = null;
            _active = "";
        }
    }
}
