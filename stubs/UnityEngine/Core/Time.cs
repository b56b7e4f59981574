// Stand-in for Unity's UnityEngine.Time (engine not available here): the stand-in's own frame clock, advanced by
// EnginePlayer.Step by a fixed frame step; timeScale scales deltaTime and time.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static float deltaTime => EnginePlayer.FrameStep * scale;

        public static float time { get; private set; }

        // Unscaled time on the stand-in's clock, so runs are repeatable.
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            time += deltaTime;
            realtimeSinceStartup += EnginePlayer.FrameStep;
            frameCount++;
        }

        internal static void Clear()
        {
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            scale = 1f;
        }
    }
}
