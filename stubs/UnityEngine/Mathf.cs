// Stand-in for the Unity engine's Mathf: the members that src calls, with Unity's documented semantics.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;
		public const float Infinity = float.PositiveInfinity;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

		public static float Abs(float f) { return Math.Abs(f); }

		public static float Min(float a, float b) { return a < b ? a : b; }

		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		/// <summary>The largest value; 0 for no values.</summary>
		public static float Max(params float[] values)
		{
			if (values.Length == 0)
			{
				return 0f;
			}
			float m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > m)
				{
					m = values[i];
				}
			}
			return m;
		}

		/// <summary>Rounds half to even, as Unity does (2.5 gives 2).</summary>
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				value = min;
			}
			else if (value > max)
			{
				value = max;
			}
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f)
			{
				return 0f;
			}
			if (value > 1f)
			{
				return 1f;
			}
			return value;
		}

		/// <summary>Interpolates between a and b with t clamped to [0, 1].</summary>
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		/// <summary>Loops t into [0, length].</summary>
		public static float Repeat(float t, float length)
		{
			return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
		}
	}
}
