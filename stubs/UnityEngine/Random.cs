// Stand-in of the Unity engine: Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random();

        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
    }
}
