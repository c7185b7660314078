// Stand-in for UnityEngine.Time (Unity engine): frame-based clock advanced by Engine.Frame with a fixed frame step.
using System;

namespace UnityEngine
{
    public sealed class Time
    {
        internal static double s_time, s_unscaled, s_fixedTime, s_fixedUnscaled, s_levelLoad;
        internal static float s_delta, s_unscaledDelta;
        internal static int s_frameCount;
        internal static bool s_inFixed;
        static float s_timeScale = 1f, s_fixedDelta = 0.02f;

        public static float time => (float)(s_inFixed ? s_fixedTime : s_time);
        public static double timeAsDouble => s_inFixed ? s_fixedTime : s_time;
        public static float deltaTime => s_inFixed ? s_fixedDelta : s_delta;
        public static float unscaledTime => (float)(s_inFixed ? s_fixedUnscaled : s_unscaled);
        public static double unscaledTimeAsDouble => s_inFixed ? s_fixedUnscaled : s_unscaled;
        public static float unscaledDeltaTime => s_unscaledDelta;
        /// <summary>
        /// Returns the raw scaled frame delta in this stub, unlike Unity, which smooths deltaTime
        /// over recent frames.
        /// </summary>
        public static float smoothDeltaTime => s_delta;
        public static float fixedTime => (float)s_fixedTime;
        public static double fixedTimeAsDouble => s_fixedTime;
        public static float fixedUnscaledTime => (float)s_fixedUnscaled;
        public static float fixedUnscaledDeltaTime => s_timeScale > 0f ? s_fixedDelta / s_timeScale : s_fixedDelta;
        public static float fixedDeltaTime { get => s_fixedDelta; set => s_fixedDelta = Math.Max(value, 0.0001f); }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get => s_timeScale; set => s_timeScale = Math.Max(0f, value); }
        /// <summary>
        /// Built from the summed frame times passed to Advance in this stub, not from a wall clock
        /// as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_unscaled;
        public static double realtimeSinceStartupAsDouble => s_unscaled;
        public static float timeSinceLevelLoad => (float)s_levelLoad;
        public static int frameCount => s_frameCount;
        public static bool inFixedTimeStep => s_inFixed;
        /// <summary>
        /// A plain stored value in this stub that has no effect on how time advances, unlike Unity,
        /// where a nonzero value fixes the time step per frame.
        /// </summary>
        public static int captureFramerate { get; set; }

        internal static void Advance(float frameTime)
        {
            s_frameCount++;
            s_unscaledDelta = frameTime;
            s_delta = Math.Min(frameTime, maximumDeltaTime) * s_timeScale;
            s_time += s_delta;
            s_unscaled += frameTime;
            s_levelLoad += s_delta;
        }

        internal static void Reset()
        {
            s_time = s_unscaled = s_fixedTime = s_fixedUnscaled = s_levelLoad = 0;
            s_delta = s_unscaledDelta = 0f;
            s_frameCount = 0;
            s_inFixed = false;
            s_timeScale = 1f;
            s_fixedDelta = 0.02f;
            maximumDeltaTime = 0.3333333f;
        }
    }
}
