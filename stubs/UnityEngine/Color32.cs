// Stand-in for the Unity engine's Color32: the members that src calls, with Unity's documented semantics.
using System;

namespace UnityEngine
{
	/// <summary>An RGBA colour with byte channels (0 to 255).</summary>
	public struct Color32 : IEquatable<Color32>
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>Each channel clamped to [0, 1], times 255, rounded (half to even, as Mathf.Round).</summary>
		public static implicit operator Color32(Color c)
		{
			return new Color32(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a));
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		private static byte toByte(float channel)
		{
			return (byte)Mathf.Round(Mathf.Clamp01(channel) * 255f);
		}

		public bool Equals(Color32 other) { return r == other.r && g == other.g && b == other.b && a == other.a; }
		public override bool Equals(object other) { return other is Color32 c && Equals(c); }
		public override int GetHashCode() { return r | (g << 8) | (b << 16) | (a << 24); }
	}
}
