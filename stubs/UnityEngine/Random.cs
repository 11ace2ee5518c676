// Stands in for UnityEngine.Random: int Range excludes max, float Range includes both ends. Seeded,
// and re-seeded with the same seed by Engine.Reset, so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		const int Seed = 12345;
		static System.Random s_rng = new System.Random(Seed);

		public static int Range(int min, int max)
		{
			if (min >= max)
				return min;
			return s_rng.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			// 2^24 + 1 steps over [0, 1], both ends included.
			float t = s_rng.Next(0, 0x1000001) / (float)0x1000000;
			return min + (max - min) * t;
		}

		internal static void Reset()
		{
			s_rng = new System.Random(Seed);
		}
	}
}
