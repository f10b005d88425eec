// Stand-in for the Unity engine's Color: the members that src calls, with Unity's documented semantics.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>An RGBA colour with float channels, usually in [0, 1].</summary>
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }

		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

		public bool Equals(Color other)
		{
			return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
		}

		public override bool Equals(object other) { return other is Color c && Equals(c); }
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
}
