// Stand-in for the Unity engine's Rect: the members that src calls, with Unity's documented semantics.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A 2D rectangle given by its minimum corner (x, y) and its width and height.</summary>
	public struct Rect : IEquatable<Rect>
	{
		private float myXMin;
		private float myYMin;
		private float myWidth;
		private float myHeight;

		public Rect(float x, float y, float width, float height)
		{
			myXMin = x;
			myYMin = y;
			myWidth = width;
			myHeight = height;
		}

		public Rect(Vector2 position, Vector2 size)
		{
			myXMin = position.x;
			myYMin = position.y;
			myWidth = size.x;
			myHeight = size.y;
		}

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		public float x { get { return myXMin; } set { myXMin = value; } }
		public float y { get { return myYMin; } set { myYMin = value; } }
		public float width { get { return myWidth; } set { myWidth = value; } }
		public float height { get { return myHeight; } set { myHeight = value; } }

		public Vector2 size
		{
			get { return new Vector2(myWidth, myHeight); }
			set { myWidth = value.x; myHeight = value.y; }
		}

		/// <summary>Setting the centre moves the rectangle and keeps its size.</summary>
		public Vector2 center
		{
			get { return new Vector2(myXMin + myWidth / 2f, myYMin + myHeight / 2f); }
			set { myXMin = value.x - myWidth / 2f; myYMin = value.y - myHeight / 2f; }
		}

		/// <summary>Setting a min or max edge moves that edge only; the opposite edge stays.</summary>
		public float xMin
		{
			get { return myXMin; }
			set { float oldXMax = xMax; myXMin = value; myWidth = oldXMax - myXMin; }
		}

		public float yMin
		{
			get { return myYMin; }
			set { float oldYMax = yMax; myYMin = value; myHeight = oldYMax - myYMin; }
		}

		public float xMax
		{
			get { return myWidth + myXMin; }
			set { myWidth = value - myXMin; }
		}

		public float yMax
		{
			get { return myHeight + myYMin; }
			set { myHeight = value - myYMin; }
		}

		public Vector2 min
		{
			get { return new Vector2(xMin, yMin); }
			set { xMin = value.x; yMin = value.y; }
		}

		public Vector2 max
		{
			get { return new Vector2(xMax, yMax); }
			set { xMax = value.x; yMax = value.y; }
		}

		/// <summary>True when the point lies inside; the min edges are included, the max edges are not.</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		/// <summary>As Contains(Vector2); z is ignored.</summary>
		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Equals(Rect other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
		}

		public override bool Equals(object other) { return other is Rect r && Equals(r); }

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
