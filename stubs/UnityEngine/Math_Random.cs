// Stand-in for the Unity engine (UnityEngine): Random, backed by a seedable System.Random. Same ranges as
// Unity (integer Range excludes max, float Range and value include both ends); the sequence differs from
// Unity's own generator.
namespace UnityEngine
{
	public static class Random
	{
		static int s_seed = System.Environment.TickCount;
		static System.Random s_random = new System.Random(s_seed);

		public static void InitState(int seed)
		{
			s_seed = seed;
			s_random = new System.Random(seed);
		}

		public static int seed
		{
			get { return s_seed; }
			set { InitState(value); }
		}

		// A float in [0, 1], both ends included.
		public static float value { get { return s_random.Next(0x1000001) / (float)0x1000000; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// Unity: min when max equals min; the range (max, min] when max is below min.
		public static int Range(int min, int max)
		{
			if (max > min)
				return min + (int)(s_random.NextDouble() * ((long)max - min));
			if (max < min)
				return min - (int)(s_random.NextDouble() * ((long)min - max));
			return min;
		}
	}
}
