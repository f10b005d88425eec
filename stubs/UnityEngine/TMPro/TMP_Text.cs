// Stand-in for TextMeshPro's text components (TMPro): TMP_Text keeps its text, font, size, colour, style and
// alignment and draws nothing; its bounds are estimated from the text: characters half an em wide, lines
// 1.2 em apart (plus lineSpacing, in hundredths of an em), wrapped at the rect's width when word wrapping is
// on, and placed in the rect by the alignment. An em is fontSize / 10 world units for TextMeshPro and
// fontSize pixels for TextMeshProUGUI, as TextMeshPro scales them. fontStyle is typed UnityEngine.FontStyle,
// as src assigns it.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		private static Material myDefaultMaterial;

		private Material mySharedMaterial;

		public string text { get; set; } = "";
		public TMP_FontAsset font { get; set; }
		public float fontSize { get; set; } = 36f;
		public FontStyle fontStyle { get; set; }
		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
		public float lineSpacing { get; set; }
		public bool enableWordWrapping { get; set; } = true;
		public bool enableAutoSizing { get; set; }
		public bool autoSizeTextContainer { get; set; }

		/// <summary>The font's material until one is set.</summary>
		public Material fontSharedMaterial
		{
			get
			{
				if (mySharedMaterial != null)
				{
					return mySharedMaterial;
				}
				if (font != null)
				{
					return font.material;
				}
				return myDefaultMaterial ?? (myDefaultMaterial = new Material((Shader)null) { name = "TMP default material" });
			}
			set { mySharedMaterial = value; }
		}

		/// <summary>World units (or pixels) per em.</summary>
		internal abstract float emScale { get; }

		public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
		{
		}

		public void UpdateMeshPadding()
		{
		}

		/// <summary>The text's box in local space (zero size for no text).</summary>
		public Bounds bounds
		{
			get
			{
				List<string> lines = layOut();
				if (lines.Count == 0)
				{
					return default(Bounds);
				}
				float em = fontSize * emScale;
				int longest = 0;
				foreach (string line in lines)
				{
					longest = Mathf.Max(longest, line.Length);
				}
				Vector2 size = new Vector2(longest * em / 2f, em + (lines.Count - 1) * em * (1.2f + lineSpacing / 100f));
				Rect area = rectTransform.rect;
				int horizontal = (int)alignment & 0xFF;
				int vertical = (int)alignment & 0xFF00;
				float x = (horizontal & 1) != 0 ? area.xMin + size.x / 2f : (horizontal & 4) != 0 ? area.xMax - size.x / 2f : area.center.x;
				float y = vertical == 256 ? area.yMax - size.y / 2f : vertical == 1024 ? area.yMin + size.y / 2f : area.center.y;
				return new Bounds(new Vector3(x, y, 0f), new Vector3(size.x, size.y, 0f));
			}
		}

		/// <summary>The shown lines: rich-text tags left out, wrapped at the rect's width when wrapping is on.</summary>
		private List<string> layOut()
		{
			List<string> lines = new List<string>();
			string shown = Regex.Replace(text ?? "", "<[^>]*>", "");
			if (shown.Trim().Length == 0)
			{
				return lines;
			}
			float width = rectTransform.rect.width;
			int perLine = enableWordWrapping && width > 0f ? Mathf.Max(1, (int)(width / (fontSize * emScale / 2f))) : int.MaxValue;
			foreach (string paragraph in shown.Split('\n'))
			{
				string line = "";
				foreach (string word in paragraph.Split(' '))
				{
					if (line.Length > 0 && line.Length + 1 + word.Length > perLine)
					{
						lines.Add(line);
						line = word;
					}
					else
					{
						line = line.Length > 0 ? line + " " + word : word;
					}
				}
				lines.Add(line);
			}
			return lines;
		}
	}

	/// <summary>Text in the world, drawn by its MeshRenderer; an em is fontSize / 10 units.</summary>
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMeshPro : TMP_Text
	{
		internal override float emScale
		{
			get { return 0.1f; }
		}

		internal override void onAttached()
		{
			rectTransform.sizeDelta = new Vector2(20f, 5f);
		}
	}

	/// <summary>Text on a canvas; an em is fontSize pixels.</summary>
	public class TextMeshProUGUI : TMP_Text
	{
		internal override float emScale
		{
			get { return 1f; }
		}

		internal override void onAttached()
		{
			rectTransform.sizeDelta = new Vector2(200f, 50f);
		}
	}

	public class TMP_FontAsset : ScriptableObject
	{
		private Material myMaterial;

		public Material material
		{
			get { return myMaterial ?? (myMaterial = new Material((Shader)null) { name = name + " Material" }); }
			set { myMaterial = value; }
		}

		/// <summary>Every character: the font's glyphs are not known here.</summary>
		public bool HasCharacter(char character)
		{
			return true;
		}
	}
}
