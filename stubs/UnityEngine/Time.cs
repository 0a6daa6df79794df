// Engine stand-in: UnityEngine.Time (a fixed step of 1/60 s per frame, times timeScale).
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        private static float scale = 1f;
        private static double scaledTime;
        private static double realTime;

        // The scaled time without float rounding, for waits.
        internal static double exactTime
        {
            get { return scaledTime; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        public static float deltaTime { get; private set; } = Step;
        public static float unscaledDeltaTime { get; private set; } = Step;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        public static float time
        {
            get { return (float)scaledTime; }
        }

        public static float unscaledTime
        {
            get { return (float)realTime; }
        }

        /// <summary>
        /// Sums fixed frame steps, so it stands still within a frame and ignores wall-clock time,
        /// which the engine reads instead.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)realTime; }
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step;
            deltaTime = Step * scale;
            realTime += Step;
            scaledTime += (double)Step * scale;
        }

        internal static void Reset()
        {
            scale = 1f;
            scaledTime = 0;
            realTime = 0;
            frameCount = 0;
            deltaTime = Step;
            unscaledDeltaTime = Step;
            fixedDeltaTime = 0.02f;
        }
    }
}
