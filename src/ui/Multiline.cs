using ni.game.based;
using ni.serialization;
using ni.utils.material;
using ni.utils.mesh;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// Stretchable frame drawn from one texture cut into a grid of parts: columns of set widths and
	/// rows of set heights (part 2 is usually the one that stretches). The texture is cut in the
	/// proportions of the loaded sizes, so a part keeps its slice of the texture while its size
	/// changes. The origin is the top-left corner: the frame spans x 0..width and y 0..-height. Size
	/// changes are drawn on applyModifications; the window size reads them at once.
	/// </summary>
	public class Multiline : DisplayObject
	{
		private float[] myPartWidths = new float[] { 1 };
		private float[] myPartHeights = new float[] { 1 };
		private float[] myU = new float[] { 0, 1 };
		private float[] myV = new float[] { 1, 0 };
		private Str myTexturePath;
		private Mesh myMesh;
		private MeshRenderer myRenderer;

		public Multiline()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			buildMesh();
		}

		public float getPartWidth(int part)
		{
			return myPartWidths[part];
		}

		public void setPartWidth(int part, float width)
		{
			myPartWidths[part] = width;
		}

		public void setPartHeight(int part, float height)
		{
			myPartHeights[part] = height;
		}

		public override float getWindowWidth()
		{
			return sum(myPartWidths, myPartWidths.Length);
		}

		public override float getWindowHeight()
		{
			return sum(myPartHeights, myPartHeights.Length);
		}

		/// <summary>
		/// A texture that cannot be found leaves the frame without one.
		/// </summary>
		public void setTexture(Str path)
		{
			myTexturePath = path;
			buildMesh();
		}

		protected override void onApplyModifications()
		{
			base.onApplyModifications();
			buildMesh();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializeTransformData(serializer);
			if (!Str.isNullOrEmpty(myTexturePath))
			{
				serializer.add("texture", myTexturePath);
			}
			serializer.add("partWidths", SerializerHelper.stringFromArray(myPartWidths));
			serializer.add("partHeights", SerializerHelper.stringFromArray(myPartHeights));
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			base._unSerializeImpl(serializer, false);
			unSerializeTransformData(serializer);
			myTexturePath = serializer.getStr("texture");
			myPartWidths = SerializerHelper.floatArrayFromString(serializer.getString("partWidths", "1"));
			myPartHeights = SerializerHelper.floatArrayFromString(serializer.getString("partHeights", "1"));
			// Texture columns run left to right from u 0; rows run top to bottom from v 1.
			myU = cuts(myPartWidths, 0, 1);
			myV = cuts(myPartHeights, 1, -1);
			if (callOnCreate)
			{
				onCreated();
			}
		}

		/// <summary>
		/// Boundaries of the parts' slices from start, one more than the parts. Sizes 1, 2, 1 from 0
		/// give 0, 0.25, 0.75, 1; all-zero sizes give equal slices.
		/// </summary>
		private static float[] cuts(float[] sizes, float start, float direction)
		{
			float total = sum(sizes, sizes.Length);
			float[] result = new float[sizes.Length + 1];
			for (int i = 0; i <= sizes.Length; i++)
			{
				float share = total > 0 ? sum(sizes, i) / total : (float)i / sizes.Length;
				result[i] = start + direction * share;
			}
			return result;
		}

		private static float sum(float[] sizes, int count)
		{
			float result = 0;
			for (int i = 0; i < count; i++)
			{
				result += sizes[i];
			}
			return result;
		}

		/// <summary>
		/// One quad a part. The mesh and material are taken from the pools once and given back on
		/// destroy.
		/// </summary>
		private void buildMesh()
		{
			if (myMesh == null)
			{
				myMesh = MeshUtils.getMesh();
				myMesh.name = "Multiline";
				gameObject.GetOrCreate<MeshFilter>().mesh = myMesh;
				myRenderer = gameObject.GetOrCreate<MeshRenderer>();
				myRenderer.sharedMaterial = MaterialUtils.allocMaterialComplexTint("multiline: " + name);
				Mesh mesh = myMesh;
				Material material = myRenderer.sharedMaterial;
				addDestroyHandler(delegate
				{
					MeshUtils.freeMesh(mesh);
					MaterialUtils.freeMaterialComplexTint(material);
				}, null);
			}

			if (!Str.isNullOrEmpty(myTexturePath))
			{
				var res = Core.resourceManager.getResource<Texture2D>(myTexturePath);
				myRenderer.sharedMaterial.mainTexture = res != null ? res.resObject : null;
			}

			int columns = myPartWidths.Length;
			int rows = myPartHeights.Length;
			Vector3[] vertices = new Vector3[columns * rows * 4];
			Vector2[] uv = new Vector2[vertices.Length];
			int[] triangles = new int[columns * rows * 6];
			for (int r = 0; r < rows; r++)
			{
				float top = -sum(myPartHeights, r);
				float bottom = top - myPartHeights[r];
				for (int c = 0; c < columns; c++)
				{
					float left = sum(myPartWidths, c);
					float right = left + myPartWidths[c];
					int v = (r * columns + c) * 4;
					// Corners: bottom-left, bottom-right, top-right, top-left, wound like the other
					// quads of the framework.
					vertices[v] = new Vector3(left, bottom, 0);
					vertices[v + 1] = new Vector3(right, bottom, 0);
					vertices[v + 2] = new Vector3(right, top, 0);
					vertices[v + 3] = new Vector3(left, top, 0);
					uv[v] = new Vector2(myU[c], myV[r + 1]);
					uv[v + 1] = new Vector2(myU[c + 1], myV[r + 1]);
					uv[v + 2] = new Vector2(myU[c + 1], myV[r]);
					uv[v + 3] = new Vector2(myU[c], myV[r]);
					int t = (r * columns + c) * 6;
					triangles[t] = v;
					triangles[t + 1] = v + 2;
					triangles[t + 2] = v + 1;
					triangles[t + 3] = v;
					triangles[t + 4] = v + 3;
					triangles[t + 5] = v + 2;
				}
			}

			myMesh.Clear();
			myMesh.vertices = vertices;
			myMesh.uv = uv;
			myMesh.triangles = triangles;
			myMesh.RecalculateNormals();
		}
	}
}
