// Stand-in for the Unity engine: float maths helpers.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }

		/// <summary>0 for no values, as in Unity.</summary>
		public static int Max(params int[] values)
		{
			if (values.Length == 0) return 0;
			int m = values[0];
			foreach (int v in values) if (v > m) m = v;
			return m;
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }

		/// <summary>1 for zero or positive, -1 for negative, as in Unity.</summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta) return target;
			return current + Sign(target - current) * maxDelta;
		}

		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}
	}
}
