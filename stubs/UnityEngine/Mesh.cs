// Stand-in for the Unity engine's Mesh and MeshFilter: a mesh keeps its vertex data (copied in and out, as
// Unity does) and computes its bounds from its vertices; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] myVertices = new Vector3[0];
		private Vector2[] myUv = new Vector2[0];
		private Vector3[] myNormals = new Vector3[0];
		private int[] myTriangles = new int[0];
		private Bounds myBounds;

		public Mesh()
		{
			name = "";
		}

		/// <summary>Setting the vertices recomputes the bounds.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])myVertices.Clone(); }
			set
			{
				myVertices = (Vector3[])(value ?? new Vector3[0]).Clone();
				RecalculateBounds();
			}
		}

		public Vector2[] uv
		{
			get { return (Vector2[])myUv.Clone(); }
			set { myUv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])myNormals.Clone(); }
			set { myNormals = (Vector3[])(value ?? new Vector3[0]).Clone(); }
		}

		/// <summary>Setting the triangles recomputes the bounds, as in Unity.</summary>
		public int[] triangles
		{
			get { return (int[])myTriangles.Clone(); }
			set
			{
				myTriangles = (int[])(value ?? new int[0]).Clone();
				RecalculateBounds();
			}
		}

		public int vertexCount
		{
			get { return myVertices.Length; }
		}

		public Bounds bounds
		{
			get { return myBounds; }
			set { myBounds = value; }
		}

		public void Clear()
		{
			myVertices = new Vector3[0];
			myUv = new Vector2[0];
			myNormals = new Vector3[0];
			myTriangles = new int[0];
			myBounds = default(Bounds);
		}

		/// <summary>The box around the vertices (zero at the origin when there are none).</summary>
		public void RecalculateBounds()
		{
			myBounds = myVertices.Length == 0 ? default(Bounds) : new Bounds(myVertices[0], Vector3.zero);
			foreach (Vector3 v in myVertices)
			{
				myBounds.Encapsulate(v);
			}
		}

		/// <summary>Each vertex's normal is the average of the faces around it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] normals = new Vector3[myVertices.Length];
			for (int i = 0; i + 2 < myTriangles.Length; i += 3)
			{
				int a = myTriangles[i];
				int b = myTriangles[i + 1];
				int c = myTriangles[i + 2];
				Vector3 face = Vector3.Cross(myVertices[b] - myVertices[a], myVertices[c] - myVertices[a]);
				normals[a] += face;
				normals[b] += face;
				normals[c] += face;
			}
			for (int i = 0; i < normals.Length; i++)
			{
				normals[i] = normals[i].normalized;
			}
			myNormals = normals;
		}

		/// <summary>Puts the meshes together into this one, each moved by its transform.</summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<Vector3> normals = new List<Vector3>();
			List<int> triangles = new List<int>();
			foreach (CombineInstance instance in combine)
			{
				if (instance.mesh == null)
				{
					continue;
				}
				int offset = vertices.Count;
				foreach (Vector3 v in instance.mesh.myVertices)
				{
					vertices.Add(instance.transform.MultiplyPoint3x4(v));
				}
				uv.AddRange(instance.mesh.myUv);
				foreach (Vector3 n in instance.mesh.myNormals)
				{
					normals.Add(instance.transform.MultiplyVector(n).normalized);
				}
				foreach (int index in instance.mesh.myTriangles)
				{
					triangles.Add(index + offset);
				}
			}
			Clear();
			myVertices = vertices.ToArray();
			myUv = uv.ToArray();
			myNormals = normals.ToArray();
			myTriangles = triangles.ToArray();
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	/// <summary>mesh and sharedMesh are the same mesh here: nothing is copied on read.</summary>
	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}
}
