// Stand-in for the Unity engine's Screen: 1280x720 pixels unless the player stand-in sets another size.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;

		/// <summary>Overlay canvases follow the new size.</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			Canvas.fitScreens();
		}
	}
}
