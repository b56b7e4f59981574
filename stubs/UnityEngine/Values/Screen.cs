// Stand-in for Unity's UnityEngine.Screen (engine not available here): a virtual screen whose size the host may set.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1136;
        public static int height { get; private set; } = 640;
        public static bool fullScreen { get; private set; } = true;

        /// <summary>
        /// Takes effect at once here; Unity applies a resolution switch only when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
