// Stand-in of the Unity engine: Screen, a fixed 1280x720 landscape screen, as the game lays out its UI.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }
}
