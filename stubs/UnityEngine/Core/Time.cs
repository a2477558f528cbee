// Part of the stand-in for Unity's engine (UnityEngine): Time, following the player loop's steps (not the wall clock).
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static float s_Time;
        private static float s_DeltaTime;
        private static float s_FixedTime;
        private static bool s_InFixedStep;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;

        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float fixedTime { get { return s_FixedTime; } }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Summed from the frame steps BeginFrame is given, so it stays put within a frame, unlike
        /// Unity, where it reads the real clock on each call.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            dt = Math.Max(0f, dt);
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            s_DeltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
            s_Time += s_DeltaTime;
        }

        // One more FixedUpdate fits when fixed time is a whole fixed step behind the frame's time.
        internal static bool BeginFixedStep()
        {
            if (fixedDeltaTime <= 0f || s_FixedTime + fixedDeltaTime > s_Time + 1E-05f)
                return false;
            s_FixedTime += fixedDeltaTime;
            s_InFixedStep = true;
            return true;
        }

        internal static void EndFixedStep()
        {
            s_InFixedStep = false;
        }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_FixedTime = 0f;
            s_InFixedStep = false;
            unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
        }
    }
}
