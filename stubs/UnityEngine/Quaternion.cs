// Stand-in for the Unity engine's Quaternion: the members that src calls, with Unity's documented semantics.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// A rotation. Euler angles are in degrees and applied Z, then X, then Y, as in Unity
	/// (left-handed coordinates: Euler(0, 0, 90) turns right into up).
	/// </summary>
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Math.PI / 360.0;
			double hy = y * Math.PI / 360.0;
			double hz = z * Math.PI / 360.0;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// Y * X * Z: the Z rotation is applied first.
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		/// <summary>Degrees, each made positive the way Unity does (about [0, 360)).</summary>
		public Vector3 eulerAngles
		{
			get
			{
				double n = (double)x * x + (double)y * y + (double)z * z + (double)w * w;
				if (n == 0.0)
				{
					return Vector3.zero;
				}
				double s = 2.0 / n;
				double m00 = 1.0 - s * ((double)y * y + (double)z * z);
				double m02 = s * ((double)x * z + (double)w * y);
				double m10 = s * ((double)x * y + (double)w * z);
				double m11 = 1.0 - s * ((double)x * x + (double)z * z);
				double m12 = s * ((double)y * z - (double)w * x);
				double m20 = s * ((double)x * z - (double)w * y);
				double m22 = 1.0 - s * ((double)x * x + (double)y * y);
				double ex = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m12)));
				double ey, ez;
				if (Math.Sqrt(m10 * m10 + m11 * m11) > 1e-6)
				{
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else
				{
					// Gimbal lock (x = +-90): the Z part folds into Y.
					ey = Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				const double toDeg = 180.0 / Math.PI;
				return new Vector3(makePositive((float)(ex * toDeg)), makePositive((float)(ey * toDeg)), makePositive((float)(ez * toDeg)));
			}
		}

		/// <summary>Unity's rule: below -0.0057 add 360, above 359.9943 subtract 360.</summary>
		private static float makePositive(float angle)
		{
			const float negativeFlip = -0.0001f * 57.29578f;
			const float positiveFlip = 360f + negativeFlip;
			if (angle < negativeFlip)
			{
				return angle + 360f;
			}
			if (angle > positiveFlip)
			{
				return angle - 360f;
			}
			return angle;
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		/// <summary>
		/// Turns local forward onto forward, with local up as close to upwards as possible.
		/// A zero forward gives identity.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0f)
			{
				return identity;
			}
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f)
			{
				// upwards is parallel to forward: any right vector perpendicular to forward.
				r = Vector3.Cross(Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.up, f);
			}
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return fromBasis(r, u, f);
		}

		/// <summary>The rotation whose matrix has the columns r, u, f (orthonormal, right-handed).</summary>
		private static Quaternion fromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			double m00 = r.x, m10 = r.y, m20 = r.z;
			double m01 = u.x, m11 = u.y, m21 = u.z;
			double m02 = f.x, m12 = f.y, m22 = f.z;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw, s;
			if (trace > 0.0)
			{
				s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}

		/// <summary>The opposite rotation (the conjugate, as rotations are unit quaternions).</summary>
		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		/// <summary>Applies rhs first, then lhs.</summary>
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		/// <summary>Rotates the point.</summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}

		public bool Equals(Quaternion other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override bool Equals(object other) { return other is Quaternion q && Equals(q); }

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
		}
	}
}
