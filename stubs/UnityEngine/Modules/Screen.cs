// Stand-in for UnityEngine.Screen: a fixed portrait screen of 1080x1920 pixels that a test or the host may change.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
