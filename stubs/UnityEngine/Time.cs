// Stand-in for the Unity engine (UnityEngine.Time), written from the game's calls.
// The clock of the frame loop: Engine.Step advances it by the frame time it is given.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static float s_levelLoadTime;

        // Game time of this frame, scaled by timeScale.
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }

        // Real seconds since the program started, whatever the frame loop does.
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }

        internal static void BeginFrame(float realDelta)
        {
            if (realDelta < 0f) realDelta = 0f;
            frameCount++;
            unscaledDeltaTime = realDelta;
            unscaledTime += realDelta;
            deltaTime = realDelta * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded()
        {
            s_levelLoadTime = time;
        }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = s_levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
