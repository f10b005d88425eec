// Stand-in for the Unity engine's colliders: the shapes that Physics' rays meet, in world space. A box is
// tested in its object's local space (so it turns and scales with it) and, when added, fits what its object
// draws; a MeshCollider is the box of its
// shared mesh's bounds (the mesh of its object's MeshFilter when added, as Unity takes it).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		/// <summary>The box in world space that holds the collider.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local;
				return localBox(out local) ? worldBounds(transform, local) : new Bounds(transform.position, Vector3.zero);
			}
		}

		/// <summary>The collider's box in its object's local space, false when it has none.</summary>
		internal virtual bool localBox(out Bounds box)
		{
			box = default(Bounds);
			return false;
		}

		/// <summary>Where the ray first meets the collider, as a distance along it (0 when it starts inside).</summary>
		internal virtual bool intersect(Ray ray, out float distance)
		{
			distance = 0f;
			if (!localBox(out Bounds box))
			{
				return false;
			}
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 origin = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 direction = toLocal.MultiplyVector(ray.direction);
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = get(origin, axis);
				float d = get(direction, axis);
				float lo = get(box.min, axis);
				float hi = get(box.max, axis);
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d;
				float t2 = (hi - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0f)
			{
				return false;
			}
			distance = Math.Max(near, 0f);
			return true;
		}

		private static float get(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		/// <summary>The world box around a local box's eight corners.</summary>
		internal static Bounds worldBounds(Transform transform, Bounds local)
		{
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			Vector3 lo = local.min;
			Vector3 hi = local.max;
			Bounds result = new Bounds(toWorld.MultiplyPoint3x4(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				result.Encapsulate(toWorld.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			}
			return result;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>As Unity does, a box added to an object that draws something takes the drawing's bounds.</summary>
		internal override void onAttached()
		{
			Renderer renderer = gameObject.GetComponent<Renderer>();
			Bounds local;
			if (renderer != null && renderer.localBounds(out local))
			{
				center = local.center;
				size = local.size;
			}
		}

		internal override bool localBox(out Bounds box)
		{
			box = new Bounds(center, size);
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		internal override void onAttached()
		{
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			if (filter != null)
			{
				sharedMesh = filter.sharedMesh;
			}
		}

		internal override bool localBox(out Bounds box)
		{
			box = sharedMesh != null ? sharedMesh.bounds : default(Bounds);
			return sharedMesh != null;
		}
	}
}
