// Stand-in for UnityEngine.Time (Unity engine): a fixed 1/60 s frame step, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        internal static double timeD, unscaledTimeD;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// This is deltaTime itself here, while Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeD;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step;
            deltaTime = Step * timeScale;
            timeD += deltaTime;
            unscaledTimeD += Step;
        }

        internal static void Reset()
        {
            frameCount = 0;
            timeD = unscaledTimeD = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}
