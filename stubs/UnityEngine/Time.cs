// Stand-in for Unity's Time (UnityEngine): game time advances only by the stand-in Engine's
// frames of fixed length, so runs are repeatable.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_FixedTime;
        internal static bool s_InFixedUpdate;
        internal static int s_FrameCount;
        private static float s_TimeScale = 1f;

        public static float time { get { return s_InFixedUpdate ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixedUpdate ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This stub follows the frame-stepped unscaled clock, so the value does not move within a
        /// frame, whereas Unity reads the wall clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float maximumDeltaTime { get; } = 0.3333333f;

        public static float timeScale {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset() {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_InFixedUpdate = false;
            fixedDeltaTime = 0.02f;
        }
    }
}
