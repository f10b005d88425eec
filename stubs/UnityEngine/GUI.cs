// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUIUtility):
// draws nothing; GUI.Label and GUI.DrawTexture keep what they would draw in the frame for the text renderer;
// buttons are never pressed and toggles keep their state.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>What OnGUI drew in the frame, cleared before it runs.</summary>
		internal static readonly List<StandIn.TextRenderer.Item> myDrawn = new List<StandIn.TextRenderer.Item>();

		public static Color color { get; set; } = Color.white;

		public static void Label(Rect position, string text)
		{
			draw(position, text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			draw(position, null);
		}

		/// <summary>Kept under the behaviour whose OnGUI draws, the rect turned from GUI pixels (origin top
		/// left) to the list's screen pixels (origin bottom left).</summary>
		private static void draw(Rect position, string text)
		{
			MonoBehaviour drawer = StandIn.Engine.myCurrent;
			Rect rect = new Rect(position.x, Screen.height - position.yMax, position.width, position.height);
			myDrawn.Add(new StandIn.TextRenderer.Item { gameObject = drawer.gameObject, className = drawer.GetType().Name, rect = rect, text = text });
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return false;
		}

		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return value;
		}

		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return value;
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static GUILayoutOption MaxWidth(float maxWidth)
		{
			return new GUILayoutOption();
		}
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUIStyle
	{
		/// <summary>An estimate: 7 pixels a character, 16 pixels high.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			return new Vector2(7f * (content.text ?? "").Length, 16f);
		}
	}

	public class GUIContent
	{
		public string text { get; set; }

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public static class GUIUtility
	{
		/// <summary>The clipboard: kept here only.</summary>
		public static string systemCopyBuffer { get; set; } = "";
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}
	}
}
