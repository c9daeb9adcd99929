// Stand-in of the Unity engine: Screen, a fixed 720x1280 portrait screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }
}
