/*
 * Holds one mesh frame's pivot, size, atlas UV rectangle, rotation flag and quad data.
 */
using ni.utils.math;
using UnityEngine;

namespace ni.animation.mesh {
	public class Frame {
		public Vector2 myPivot;
		public Vector2 mySize;

		public Vector2 myUV;
		public Vector2 myUVSize;
		public bool myRotated;

		public Vector3[] vertices = new Vector3[4];
		public Vector2[] uv = new Vector2[4];
	}
}
