// Stand-in for the Unity engine: float maths helpers.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }

		/// <summary>0 for no values, as in Unity.</summary>
		public static float Max(params float[] values)
		{
			if (values.Length == 0) return 0f;
			float m = values[0];
			foreach (float v in values) if (v > m) m = v;
			return m;
		}

		public static int Max(params int[] values)
		{
			if (values.Length == 0) return 0;
			int m = values[0];
			foreach (int v in values) if (v > m) m = v;
			return m;
		}

		public static float Min(params float[] values)
		{
			if (values.Length == 0) return 0f;
			float m = values[0];
			foreach (float v in values) if (v < m) m = v;
			return m;
		}

		public static int Min(params int[] values)
		{
			if (values.Length == 0) return 0;
			int m = values[0];
			foreach (int v in values) if (v < m) m = v;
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

		/// <summary>Lerp with t clamped to [0, 1].</summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		/// <summary>Halves round to even, as in Unity.</summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		/// <summary>1 for zero or positive, -1 for negative, as in Unity.</summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta) return target;
			return current + Sign(target - current) * maxDelta;
		}

		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}

		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Math.Abs(t - length);
		}
	}
}
