// Stand-in of the Unity engine: Time, simulated; it advances only with EngineLoop frames.
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 0.02f;
        internal static double s_time, s_unscaledTime;
        internal static float s_deltaTime;
        internal static int s_frameCount;
        static float s_timeScale = 1f;

        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return Step; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        /// <summary>
        /// Unity reads the wall clock for this; here it equals the simulated unscaled time, which
        /// grows only by 0.02 per frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }

        internal static void Reset() { s_time = s_unscaledTime = 0.0; s_deltaTime = 0f; s_frameCount = 0; s_timeScale = 1f; }

        /// <summary>True once simulated time has reached t (within a rounding margin).</summary>
        internal static bool Reached(float t) { return s_time + 1e-4 >= t; }
        internal static void Advance()
        {
            s_frameCount++;
            s_deltaTime = Step * s_timeScale;
            s_time += 0.02 * s_timeScale;
            s_unscaledTime += 0.02;
        }
    }
}
