// Stand-in for the Unity engine: UnityEngine.Time, game time advanced by EngineHost.Frame.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Game time: frameCount frames of EngineHost.FrameTime each.
        /// </summary>
        public static float time => (float)(frameCount * (double)EngineHost.FrameTime);
        public static float deltaTime => EngineHost.FrameTime;
        public static int frameCount { get; internal set; }
    }
}
