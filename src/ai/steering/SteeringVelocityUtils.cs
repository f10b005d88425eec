using System;
using UnityEngine;

namespace ni.ai.steering {
	/// <summary>
	/// Turns directions on the x-y plane into angles, 0 along +x and counterclockwise positive.
	/// </summary>
	public static class SteeringVelocityUtils {
		/// <summary>
		/// The direction's angle in radians, from -π to π.
		/// </summary>
		public static float vectorToOrientation(Vector3 direction) {
			return (float)Math.Atan2(direction.y, direction.x);
		}

		/// <summary>
		/// Turns the transform about z so that its x axis points along direction, by at most
		/// maxDegrees (360 turns it there at once).
		/// </summary>
		public static void lookAtDirection(Vector3 direction, Transform transform, float maxDegrees) {
			float current = transform.eulerAngles.z;
			float delta = vectorToOrientation(direction) * Mathf.Rad2Deg - current;
			delta = Mathf.Repeat(delta + 180f, 360f) - 180f;
			delta = Mathf.Clamp(delta, -maxDegrees, maxDegrees);
			Vector3 angles = transform.eulerAngles;
			transform.eulerAngles = new Vector3(angles.x, angles.y, current + delta);
		}
	}
}
