// Stand-in for the Unity engine's Matrix4x4: the members the engine stand-in needs, with Unity's documented semantics.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A 4x4 matrix stored column-major like Unity's; mRC is row R, column C.
	/// Points are column vectors: the translation sits in m03, m13, m23.
	/// </summary>
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00;
		public float m10;
		public float m20;
		public float m30;
		public float m01;
		public float m11;
		public float m21;
		public float m31;
		public float m02;
		public float m12;
		public float m22;
		public float m32;
		public float m03;
		public float m13;
		public float m23;
		public float m33;

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		/// <summary>Column-major index: row + column * 4.</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		/// <summary>Translation, rotation and scale: scales first, then rotates, then translates.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x2 = q.x * 2f;
			float y2 = q.y * 2f;
			float z2 = q.z * 2f;
			float xx = q.x * x2;
			float yy = q.y * y2;
			float zz = q.z * z2;
			float xy = q.x * y2;
			float xz = q.x * z2;
			float yz = q.y * z2;
			float wx = q.w * x2;
			float wy = q.w * y2;
			float wz = q.w * z2;
			Matrix4x4 m;
			m.m00 = (1f - (yy + zz)) * s.x;
			m.m10 = (xy + wz) * s.x;
			m.m20 = (xz - wy) * s.x;
			m.m30 = 0f;
			m.m01 = (xy - wz) * s.y;
			m.m11 = (1f - (xx + zz)) * s.y;
			m.m21 = (yz + wx) * s.y;
			m.m31 = 0f;
			m.m02 = (xz + wy) * s.z;
			m.m12 = (yz - wx) * s.z;
			m.m22 = (1f - (xx + yy)) * s.z;
			m.m32 = 0f;
			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		/// <summary>The inverse matrix; the zero matrix when this one cannot be inverted (e.g. a zero scale).</summary>
		public Matrix4x4 inverse
		{
			get
			{
				double[] a = new double[16];
				for (int i = 0; i < 16; i++)
				{
					a[i] = this[i];
				}
				// Cofactors of the column-major array a (index = row + column * 4).
				double[] inv = new double[16];
				inv[0] = a[5] * a[10] * a[15] - a[5] * a[11] * a[14] - a[9] * a[6] * a[15] + a[9] * a[7] * a[14] + a[13] * a[6] * a[11] - a[13] * a[7] * a[10];
				inv[4] = -a[4] * a[10] * a[15] + a[4] * a[11] * a[14] + a[8] * a[6] * a[15] - a[8] * a[7] * a[14] - a[12] * a[6] * a[11] + a[12] * a[7] * a[10];
				inv[8] = a[4] * a[9] * a[15] - a[4] * a[11] * a[13] - a[8] * a[5] * a[15] + a[8] * a[7] * a[13] + a[12] * a[5] * a[11] - a[12] * a[7] * a[9];
				inv[12] = -a[4] * a[9] * a[14] + a[4] * a[10] * a[13] + a[8] * a[5] * a[14] - a[8] * a[6] * a[13] - a[12] * a[5] * a[10] + a[12] * a[6] * a[9];
				inv[1] = -a[1] * a[10] * a[15] + a[1] * a[11] * a[14] + a[9] * a[2] * a[15] - a[9] * a[3] * a[14] - a[13] * a[2] * a[11] + a[13] * a[3] * a[10];
				inv[5] = a[0] * a[10] * a[15] - a[0] * a[11] * a[14] - a[8] * a[2] * a[15] + a[8] * a[3] * a[14] + a[12] * a[2] * a[11] - a[12] * a[3] * a[10];
				inv[9] = -a[0] * a[9] * a[15] + a[0] * a[11] * a[13] + a[8] * a[1] * a[15] - a[8] * a[3] * a[13] - a[12] * a[1] * a[11] + a[12] * a[3] * a[9];
				inv[13] = a[0] * a[9] * a[14] - a[0] * a[10] * a[13] - a[8] * a[1] * a[14] + a[8] * a[2] * a[13] + a[12] * a[1] * a[10] - a[12] * a[2] * a[9];
				inv[2] = a[1] * a[6] * a[15] - a[1] * a[7] * a[14] - a[5] * a[2] * a[15] + a[5] * a[3] * a[14] + a[13] * a[2] * a[7] - a[13] * a[3] * a[6];
				inv[6] = -a[0] * a[6] * a[15] + a[0] * a[7] * a[14] + a[4] * a[2] * a[15] - a[4] * a[3] * a[14] - a[12] * a[2] * a[7] + a[12] * a[3] * a[6];
				inv[10] = a[0] * a[5] * a[15] - a[0] * a[7] * a[13] - a[4] * a[1] * a[15] + a[4] * a[3] * a[13] + a[12] * a[1] * a[7] - a[12] * a[3] * a[5];
				inv[14] = -a[0] * a[5] * a[14] + a[0] * a[6] * a[13] + a[4] * a[1] * a[14] - a[4] * a[2] * a[13] - a[12] * a[1] * a[6] + a[12] * a[2] * a[5];
				inv[3] = -a[1] * a[6] * a[11] + a[1] * a[7] * a[10] + a[5] * a[2] * a[11] - a[5] * a[3] * a[10] - a[9] * a[2] * a[7] + a[9] * a[3] * a[6];
				inv[7] = a[0] * a[6] * a[11] - a[0] * a[7] * a[10] - a[4] * a[2] * a[11] + a[4] * a[3] * a[10] + a[8] * a[2] * a[7] - a[8] * a[3] * a[6];
				inv[11] = -a[0] * a[5] * a[11] + a[0] * a[7] * a[9] + a[4] * a[1] * a[11] - a[4] * a[3] * a[9] - a[8] * a[1] * a[7] + a[8] * a[3] * a[5];
				inv[15] = a[0] * a[5] * a[10] - a[0] * a[6] * a[9] - a[4] * a[1] * a[10] + a[4] * a[2] * a[9] + a[8] * a[1] * a[6] - a[8] * a[2] * a[5];
				double det = a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
				Matrix4x4 result = new Matrix4x4();
				if (det == 0.0 || double.IsNaN(det) || double.IsInfinity(det))
				{
					return result;
				}
				double invDet = 1.0 / det;
				for (int i = 0; i < 16; i++)
				{
					result[i] = (float)(inv[i] * invDet);
				}
				return result;
			}
		}

		/// <summary>Transforms a point by the affine part only (no projection).</summary>
		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			return new Vector3(
				m00 * point.x + m01 * point.y + m02 * point.z + m03,
				m10 * point.x + m11 * point.y + m12 * point.z + m13,
				m20 * point.x + m21 * point.y + m22 * point.z + m23);
		}

		/// <summary>Transforms a direction: rotation and scale, no translation.</summary>
		public Vector3 MultiplyVector(Vector3 vector)
		{
			return new Vector3(
				m00 * vector.x + m01 * vector.y + m02 * vector.z,
				m10 * vector.x + m11 * vector.y + m12 * vector.z,
				m20 * vector.x + m21 * vector.y + m22 * vector.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 res = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					res[row, col] = lhs[row, 0] * rhs[0, col] + lhs[row, 1] * rhs[1, col] + lhs[row, 2] * rhs[2, col] + lhs[row, 3] * rhs[3, col];
				}
			}
			return res;
		}

		public static Vector4 operator *(Matrix4x4 lhs, Vector4 v)
		{
			return new Vector4(
				lhs.m00 * v.x + lhs.m01 * v.y + lhs.m02 * v.z + lhs.m03 * v.w,
				lhs.m10 * v.x + lhs.m11 * v.y + lhs.m12 * v.z + lhs.m13 * v.w,
				lhs.m20 * v.x + lhs.m21 * v.y + lhs.m22 * v.z + lhs.m23 * v.w,
				lhs.m30 * v.x + lhs.m31 * v.y + lhs.m32 * v.z + lhs.m33 * v.w);
		}

		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++)
			{
				if (!this[i].Equals(other[i]))
				{
					return false;
				}
			}
			return true;
		}

		public override bool Equals(object other) { return other is Matrix4x4 m && Equals(m); }

		public override int GetHashCode()
		{
			int hash = 17;
			for (int i = 0; i < 16; i++)
			{
				hash = hash * 31 + this[i].GetHashCode();
			}
			return hash;
		}
	}
}
