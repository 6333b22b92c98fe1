// Stand-in for the Unity engine (UnityEngine.Time): simulated time, never read from the clock.
// EngineHost advances it by deltaTime each frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double m_time, m_unscaledTime, m_fixedTime;
        internal static bool m_inFixedStep;
        private static float s_deltaTime = 0.02f;

        public static float time { get { return m_inFixedStep ? (float)m_fixedTime : (float)m_time; } }
        public static float deltaTime { get { return m_inFixedStep ? fixedDeltaTime : s_deltaTime * timeScale; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1.0f;
        public static int frameCount { get; internal set; }

        /// <summary>Host side: the unscaled length of one simulated frame.</summary>
        internal static float frameDelta { get { return s_deltaTime; } set { s_deltaTime = value; } }

        internal static void Reset()
        {
            m_time = m_unscaledTime = m_fixedTime = 0;
            m_inFixedStep = false;
            s_deltaTime = 0.02f;
            fixedDeltaTime = 0.02f;
            timeScale = 1.0f;
            frameCount = 0;
        }
    }
}
