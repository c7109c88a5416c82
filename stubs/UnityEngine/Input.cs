// Stand-in for the Unity engine (UnityEngine.Input, KeyCode): the host presses keys for one frame with Input.Press.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Escape = 27, Space = 32, Comma = 44, Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8,
        A = 97, B, D = 100, E, F, G, I = 105, L = 108, M, N, P = 112, Q, S = 115, T, U, W = 119, Y = 121, Z, Delete = 127,
        F1 = 282, F2, RightShift = 303, LeftShift, RightAlt = 307, LeftAlt, RightCommand, LeftCommand
    }

    public static partial class Input
    {
        private static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _down = new HashSet<KeyCode>();

        /// <summary>The keys are held from now until the end of the next Frame and are "down" during it.</summary>
        public static void Press(params KeyCode[] keys) => _pending.UnionWith(keys);

        internal static void BeginFrame()
        {
            _down = new HashSet<KeyCode>(_pending);
            _pending.Clear();
        }

        internal static void EndFrame() => _down = new HashSet<KeyCode>();

        internal static void ResetState()
        {
            _pending.Clear();
            EndFrame();
        }

        public static bool GetKey(KeyCode key) => _down.Contains(key) || _pending.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool anyKeyDown => _down.Count > 0;
    }
}
