// Stand-in for UnityEngine.Screen: a fixed portrait phone screen (settable by tests).
namespace UnityEngine {
    public static class Screen {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
