// Stand-in for the Unity engine's quality settings and system information: values are kept and change
// nothing.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
		}
	}

	public static class SystemInfo
	{
		/// <summary>In megabytes; there is no graphics card here.</summary>
		public static int graphicsMemorySize
		{
			get { return 0; }
		}
	}
}

namespace UnityEngine
{
	public enum CursorMode
	{
		Auto = 0,
		ForceSoftware = 1
	}

	/// <summary>Stand-in for the Unity engine's Cursor: draws nothing.</summary>
	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}
}
