// Stand-in for the Unity engine (UnityEngine.Screen): a stand-in display with a few modes; SetResolution keeps the size and mode.
namespace UnityEngine
{
    public static class Screen
    {
        private const int RefreshRate = 60;

        private static int currentWidth = 1920;
        private static int currentHeight = 1080;

        public static bool fullScreen { get; set; } = true;

        public static int width
        {
            get { return currentWidth; }
        }

        public static int height
        {
            get { return currentHeight; }
        }

        // The mode in use: the size last set, at the display's refresh rate.
        public static Resolution currentResolution
        {
            get { return Mode(currentWidth, currentHeight); }
        }

        // The modes of the stand-in display, smallest first as Unity lists them.
        public static Resolution[] resolutions
        {
            get { return new Resolution[] { Mode(1280, 720), Mode(1600, 900), Mode(1920, 1080) }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentWidth = width;
            currentHeight = height;
            fullScreen = fullscreen;
        }

        // Back to the display's first state (for Engine.Reset).
        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
        }

        private static Resolution Mode(int width, int height)
        {
            Resolution res = new Resolution();
            res.width = width;
            res.height = height;
            res.refreshRate = RefreshRate;
            return res;
        }
    }
}
