// Stand-in for Unity's Time: the frame clock that EngineLoop advances (real time is the sum of the frames' real durations).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Advance(float realDelta)
        {
            if (realDelta < 0f)
                realDelta = 0f;
            frameCount++;
            realtimeSinceStartup += realDelta;
            deltaTime = realDelta;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
