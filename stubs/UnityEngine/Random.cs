// Stand-in for the Unity engine (UnityEngine.Random), written from the game's calls.
// One seedable generator: setting seed starts the same sequence again.
namespace UnityEngine
{
    public static class Random
    {
        static int s_seed = System.Environment.TickCount;
        static System.Random s_random = new System.Random(s_seed);

        public static int seed
        {
            get { return s_seed; }
            set
            {
                s_seed = value;
                s_random = new System.Random(value);
            }
        }

        // In [0, 1], both ends included.
        public static float value { get { return (float)(s_random.Next(0, 0x1000001) / (double)0x1000000); } }

        // min included, max excluded; min when the range is empty.
        public static int Range(int min, int max)
        {
            return max > min ? s_random.Next(min, max) : min;
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
