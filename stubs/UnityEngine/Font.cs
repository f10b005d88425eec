// Stand-in for the Unity engine's fonts and legacy text: Font, TextMesh and the enums that data names by
// string (FontStyle, TextAnchor, TextAlignment). Nothing is drawn.
namespace UnityEngine
{
	public class Font : Object
	{
		private Material myMaterial;

		public Material material
		{
			get { return myMaterial ?? (myMaterial = new Material((Shader)null) { name = name }); }
			set { myMaterial = value; }
		}
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	/// <summary>Legacy 3D text, drawn by its MeshRenderer; bounds are estimated from the text and size.</summary>
	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public TextAnchor anchor { get; set; }
		public Color color { get; set; } = Color.white;

		/// <summary>An estimate: characters 0.5 em wide, lines 1 em high, 1 em = fontSize / 100 units (size 0
		/// is Unity's default 13), placed around the object by the anchor.</summary>
		internal Bounds estimateBounds()
		{
			float em = (fontSize == 0 ? 13 : fontSize) / 100f;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Mathf.Max(longest, line.Length);
			}
			Vector3 size = new Vector3(longest * em / 2f, lines.Length * em, 0f);
			int column = (int)anchor % 3;
			int row = (int)anchor / 3;
			Vector3 center = new Vector3((1 - column) * size.x / 2f, (row - 1) * size.y / 2f, 0f);
			return new Bounds(center, size);
		}
	}
}
