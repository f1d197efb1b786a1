// Stand-in for the Unity engine (UnityEngine): Random, random numbers.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random sRandom = new System.Random();

        // max is left out.
        public static int Range(int min, int max)
        {
            return sRandom.Next(min, max);
        }

        // min and max are both included.
        public static float Range(float min, float max)
        {
            return min + (float)sRandom.NextDouble() * (max - min);
        }
    }
}
