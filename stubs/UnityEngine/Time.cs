// Stand-in for the Unity engine (UnityEngine.Time): frame time advances 1/60 s per EngineHost.Frame.
namespace UnityEngine
{
    public static partial class Time
    {
        public static float deltaTime => 1f / 60f;
        public static float time => (float)EngineHost.Now;
        public static int frameCount => EngineHost.FrameCount;
    }
}
