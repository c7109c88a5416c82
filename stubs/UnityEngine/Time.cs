// Stand-in for the Unity engine (UnityEngine.Time): frame time advances 1/60 s per EngineHost.Frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static partial class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        public static float deltaTime => 1f / 60f;
        public static float unscaledDeltaTime => deltaTime;
        public static float smoothDeltaTime => deltaTime;
        public static float time => (float)EngineHost.Now;
        public static double timeAsDouble => EngineHost.Now;
        public static float unscaledTime => time;
        public static int frameCount => EngineHost.FrameCount;
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;
    }
}
