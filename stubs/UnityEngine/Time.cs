// Stand-in for the Unity engine: Time. One host step is one frame of a fixed 0.02 s step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, levelLoadTime;
        static double unscaled;

        public static float time { get { return (float)timeD; } }
        public static float fixedTime { get { return (float)timeD; } }
        public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadTime); } }
        public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float unscaledTime { get { return (float)unscaled; } }
        public static float realtimeSinceStartup { get { return (float)unscaled; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            timeD += (double)fixedDeltaTime * timeScale;
            unscaled += fixedDeltaTime;
        }
        internal static void Reset()
        {
            timeD = levelLoadTime = unscaled = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
