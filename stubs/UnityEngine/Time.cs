// Stand-in for UnityEngine.Time (Unity engine): the frame clock that the stand-in player advances.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)StandIn.Player.RealTime;
        public static double realtimeSinceStartupAsDouble => StandIn.Player.RealTime;

        internal static void Advance(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            unscaledTime += unscaled;
            // Unlike Unity, deltaTime has no maximumDeltaTime cap here.
            deltaTime = unscaled * timeScale;
            time += deltaTime;
        }
    }
}
