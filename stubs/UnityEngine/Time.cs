// Stand-in for Unity's Time: the host advances it frame by frame (Engine.Frame).
namespace UnityEngine
{
    /// <summary>
    /// Clocks change only through internal setters, and each new timeScale goes to Engine.Say,
    /// which Unity never does.
    /// </summary>
    public static class Time
    {
        static float _timeScale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set
            {
                if (_timeScale == value) return;
                _timeScale = value;
                Engine.Say($"time scale {value}");
            }
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            _timeScale = 1f;
        }
    }
}
