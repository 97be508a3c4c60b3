// Stand-in for Unity's UnityEngine.Time, written for this project from its callers, not Unity's source.
// The clock is the frame loop's (EngineHost.FrameTime per frame), not the wall clock: runs are deterministic.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Slack for comparing accumulated times (WaitForSeconds, Destroy(obj, t)).</summary>
        internal const double Epsilon = 1e-5;

        internal static double s_time;
        private static int s_frameCount;
        private static float s_timeScale = 1f;
        private static float s_deltaTime;
        private static float s_unscaledDeltaTime;

        /// <summary>Game seconds of the current frame (FrameTime * timeScale).</summary>
        public static float deltaTime { get { return s_deltaTime; } }

        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }

        /// <summary>Game seconds since the start (scaled).</summary>
        public static float time { get { return (float)s_time; } }

        public static int frameCount { get { return s_frameCount; } }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frameTime)
        {
            s_unscaledDeltaTime = frameTime;
            s_deltaTime = frameTime * s_timeScale;
            s_time += (double)frameTime * s_timeScale;
            s_frameCount++;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_frameCount = 0;
            s_timeScale = 1f;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
        }
    }
}
