using ni.events;
using UnityEngine;

namespace ni.screen
{
	/// <summary>
	/// Watches the screen size and fires ChangeScreenSizeEvent once for each change.
	/// </summary>
	public class ScreenManager
	{
		private int myWidth;
		private int myHeight;

		public ScreenManager()
		{
			myWidth = Screen.width;
			myHeight = Screen.height;
		}

		public void _tick()
		{
			if (Screen.width == myWidth && Screen.height == myHeight)
			{
				return;
			}

			myWidth = Screen.width;
			myHeight = Screen.height;
			log.i("blue", "ScreenManager", "Screen size: " + myWidth + "x" + myHeight);
			Core.eventRouter.fireEvent(new ChangeScreenSizeEvent());
		}
	}
}
