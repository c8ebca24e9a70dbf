// Stand-in for Unity's engine types: Time, advanced only by PlayerLoop.Frame so runs are repeatable.
namespace UnityEngine
{
    public static class Time
    {
        static double scaledTime, unscaled;
        static float scaledDelta;
        internal static bool inFixedStep;

        public static float time => (float)scaledTime;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledTime => (float)unscaled;
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime => 0.02f;
        public static float realtimeSinceStartup => (float)unscaled;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaled += dt;
            scaledDelta = dt * timeScale;
            scaledTime += scaledDelta;
        }

        internal static void Reset()
        {
            scaledTime = unscaled = 0;
            scaledDelta = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            inFixedStep = false;
        }
    }
}
