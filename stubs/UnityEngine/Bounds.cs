// Stand-in for the Unity engine's Bounds: the members that src calls, with Unity's documented semantics.
using System;

namespace UnityEngine
{
	/// <summary>An axis-aligned box given by its centre and extents (half its size).</summary>
	public struct Bounds : IEquatable<Bounds>
	{
		private Vector3 myCenter;
		private Vector3 myExtents;

		public Bounds(Vector3 center, Vector3 size)
		{
			myCenter = center;
			myExtents = size * 0.5f;
		}

		public Vector3 center { get { return myCenter; } set { myCenter = value; } }
		public Vector3 size { get { return myExtents * 2f; } set { myExtents = value * 0.5f; } }
		public Vector3 extents { get { return myExtents; } set { myExtents = value; } }

		public Vector3 min
		{
			get { return myCenter - myExtents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return myCenter + myExtents; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			myExtents = (max - min) * 0.5f;
			myCenter = min + myExtents;
		}

		/// <summary>Grows the box to include the point.</summary>
		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		/// <summary>Grows the box to include the other box.</summary>
		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		/// <summary>True when the point lies inside or on the box.</summary>
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Equals(Bounds other) { return myCenter.Equals(other.myCenter) && myExtents.Equals(other.myExtents); }
		public override bool Equals(object other) { return other is Bounds b && Equals(b); }
		public override int GetHashCode() { return myCenter.GetHashCode() ^ (myExtents.GetHashCode() << 2); }

		public override string ToString()
		{
			return "Center: " + myCenter + ", Extents: " + myExtents;
		}
	}
}
