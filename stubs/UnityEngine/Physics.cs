// Stand-in for the Unity engine's Physics: rays against the enabled colliders of active objects, in world
// space, nearest first.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		private Vector3 myDirection;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			myDirection = direction.normalized;
		}

		public Vector3 direction
		{
			get { return myDirection; }
			set { myDirection = value.normalized; }
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>Every layer but "Ignore Raycast".</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>Every collider the ray meets within maxDistance, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && collider.intersect(ray, out float distance) && distance <= maxDistance)
				{
					hits.Add(new RaycastHit { collider = collider, distance = distance });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}
}
