// Stand-in for the Unity engine's Random: the members that src calls, with Unity's documented semantics.
namespace UnityEngine
{
	/// <summary>Seeded with a fixed value, so every run draws the same numbers.</summary>
	public static class Random
	{
		private static System.Random myRandom = new System.Random(12345);

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return myRandom.Next(0, 16777217) / 16777216f; }
		}

		/// <summary>An int in [min, max), the upper bound excluded; min when max is not above min.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return myRandom.Next(min, max);
		}
	}
}
