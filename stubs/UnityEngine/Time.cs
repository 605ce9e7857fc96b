// Stands in for Unity's engine (UnityEngine.Time): game time advances one fixed step a frame (PlayerLoop).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime
        {
            get { return time; }
        }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static float levelLoadTime;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            time += deltaTime;
        }
    }
}
