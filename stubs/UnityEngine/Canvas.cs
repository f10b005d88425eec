// Stand-in for the Unity engine's Canvas: a screen-space overlay canvas's rectangle is the screen, in
// pixels (its world position is the screen's centre and its size the screen's), so the UI under it is laid
// out in screen pixels; nothing is drawn.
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

		internal void fitScreen()
		{
			if (myRenderMode == RenderMode.ScreenSpaceOverlay)
			{
				RectTransform rect = (RectTransform)transform;
				rect.sizeDelta = new Vector2(Screen.width, Screen.height);
				rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			}
		}
	}
}
