// Stand-in for the Unity engine: Time. One host step is one frame of a fixed 0.02 s step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;

        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get { return fixedDeltaTime; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            timeD += fixedDeltaTime;
        }
        internal static void Reset()
        {
            timeD = 0;
            frameCount = 0;
        }
    }
}
