// Stand-in for the Unity engine: the seedable random number source.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>Seeds the source: the same seed gives the same numbers.</summary>
		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		/// <summary>In [0, 1], both ends included.</summary>
		public static float value
		{
			get { return rng.Next(0x1000001) / (float)0x1000000; }
		}

		/// <summary>In [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>In [min, max): max excluded; min when they are equal; in (max, min] when max &lt; min, as in Unity.</summary>
		public static int Range(int min, int max)
		{
			if (max > min) return min + rng.Next(max - min);
			if (max < min) return min - rng.Next(min - max);
			return min;
		}
	}
}
