// Stand-in for the Unity engine's renderers: they keep their materials, sprite or line and draw nothing;
// bounds is the world box around what they would draw (the mesh, the sprite, the text, the line).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material mySharedMaterial;
		private bool myOwnsMaterial;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return mySharedMaterial; }
			set
			{
				mySharedMaterial = value;
				myOwnsMaterial = false;
			}
		}

		/// <summary>This renderer's own material: read first, it is a copy of the shared one made for this
		/// renderer alone; a material set here is used as it is.</summary>
		public Material material
		{
			get
			{
				if (!myOwnsMaterial || mySharedMaterial == null)
				{
					mySharedMaterial = mySharedMaterial == null ? new Material((Shader)null) : new Material(mySharedMaterial);
					myOwnsMaterial = true;
				}
				return mySharedMaterial;
			}
			set
			{
				mySharedMaterial = value;
				myOwnsMaterial = true;
			}
		}

		/// <summary>The box in world space around what the renderer draws.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local;
				return localBounds(out local) ? Collider.worldBounds(transform, local) : new Bounds(transform.position, Vector3.zero);
			}
		}

		internal virtual bool localBounds(out Bounds box)
		{
			box = default(Bounds);
			return false;
		}
	}

	/// <summary>Draws its object's MeshFilter mesh, or the text of a TextMeshPro or TextMesh on its object.</summary>
	public class MeshRenderer : Renderer
	{
		internal override bool localBounds(out Bounds box)
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null)
			{
				box = filter.sharedMesh.bounds;
				return true;
			}
			TMPro.TMP_Text text = GetComponent<TMPro.TMP_Text>();
			if (text != null)
			{
				box = text.bounds;
				return true;
			}
			TextMesh textMesh = GetComponent<TextMesh>();
			if (textMesh != null)
			{
				box = textMesh.estimateBounds();
				return true;
			}
			box = default(Bounds);
			return false;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		internal override bool localBounds(out Bounds box)
		{
			box = sprite != null ? sprite.bounds : default(Bounds);
			return sprite != null;
		}
	}

	/// <summary>A line through its positions (two unless more are set), in world or local space.</summary>
	public class LineRenderer : Renderer
	{
		private readonly List<Vector3> myPositions = new List<Vector3> { Vector3.zero, Vector3.zero };

		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool useWorldSpace { get; set; } = true;

		public void SetPosition(int index, Vector3 position)
		{
			while (myPositions.Count <= index)
			{
				myPositions.Add(Vector3.zero);
			}
			myPositions[index] = position;
		}

		internal override bool localBounds(out Bounds box)
		{
			box = new Bounds(toLocal(myPositions[0]), Vector3.zero);
			foreach (Vector3 p in myPositions)
			{
				box.Encapsulate(toLocal(p));
			}
			return true;
		}

		private Vector3 toLocal(Vector3 p)
		{
			return useWorldSpace ? transform.InverseTransformPoint(p) : p;
		}
	}
}
