// Stands in for Unity's engine (UnityEngine.Time): game time advances one fixed step a frame (PlayerLoop);
// realtimeSinceStartup is the real clock.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double elapsed;

        public static float time { get; private set; }

        /// <summary>
        /// Always equal to time: this stub has no timeScale.
        /// </summary>
        public static float unscaledTime
        {
            get { return time; }
        }

        public static float deltaTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step;
            elapsed += step;
            time = (float)elapsed;
        }
    }
}
