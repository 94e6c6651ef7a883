// Stand-in for Unity's Time: the clock that Engine.Step advances, with timeScale and the fixed steps.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Advances only by the dt of each step, not by wall-clock time as in Unity.
        /// </summary>
        public static double realtimeSinceStartupAsDouble => realtimeSinceStartup;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;
        static float frameDeltaTime;
        /// <summary>Set by Engine while it runs a fixed step: deltaTime then reads fixedDeltaTime, as in Unity's FixedUpdate.</summary>
        internal static bool inFixedStep;
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unsmoothed here, the same as deltaTime, where Unity averages recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float fixedTime { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            frameDeltaTime = dt * timeScale;
            time += frameDeltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = realtimeSinceStartup = frameDeltaTime = unscaledDeltaTime = fixedTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
