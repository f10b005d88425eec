// Stand-in for the Unity engine's Canvas: a screen-space overlay canvas's rectangle is the screen, in
// pixels (its world position is the screen's centre, its size the screen's, its world scale 1), so the UI
// under it is laid out in screen pixels. The engine fits it again every frame after LateUpdate, as Unity
// does before drawing; nothing is drawn.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		private RenderMode myRenderMode = RenderMode.ScreenSpaceOverlay;

		public RenderMode renderMode
		{
			get { return myRenderMode; }
			set
			{
				myRenderMode = value;
				fitScreen();
			}
		}

		internal override void onAttached()
		{
			fitScreen();
		}

		internal static void fitScreens()
		{
			foreach (Canvas canvas in FindObjectsOfType<Canvas>())
			{
				canvas.fitScreen();
			}
		}

		private void fitScreen()
		{
			if (myRenderMode == RenderMode.ScreenSpaceOverlay)
			{
				RectTransform rect = (RectTransform)transform;
				Vector3 parentScale = rect.parent == null ? Vector3.one : rect.parent.lossyScale;
				rect.sizeDelta = new Vector2(Screen.width, Screen.height);
				rect.rotation = Quaternion.identity;
				rect.localScale = new Vector3(inverse(parentScale.x), inverse(parentScale.y), inverse(parentScale.z));
				rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			}
		}

		private static float inverse(float scale)
		{
			return scale == 0f ? 1f : 1f / scale;
		}
	}
}
