// Stand-in for Unity (UnityEngine): Time, simulated: frames of 1/60 s, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FixedStep = 0.02f;
        internal static double timeDouble, unscaledTimeDouble, fixedTimeDouble, levelLoadTime;
        internal static bool inFixedStep;
        static float _deltaTime;

        public static float time => (float)(inFixedStep ? fixedTimeDouble : timeDouble);
        public static float deltaTime => inFixedStep ? FixedStep : _deltaTime;
        public static float unscaledDeltaTime => EngineHost.FrameDuration;
        public static float unscaledTime => (float)unscaledTimeDouble;
        public static float timeSinceLevelLoad => (float)(timeDouble - levelLoadTime);
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            // The step has no upper cap here; Unity limits deltaTime by maximumDeltaTime.
            _deltaTime = EngineHost.FrameDuration * timeScale;
            timeDouble += _deltaTime;
            unscaledTimeDouble += EngineHost.FrameDuration;
        }

        internal static void Reset()
        {
            timeDouble = unscaledTimeDouble = fixedTimeDouble = levelLoadTime = 0;
            _deltaTime = 0f;
            timeScale = 1f;
        }
    }
}
