using dracula.ui;
using ni.ui;
using ni.utils.str;

namespace ni.game.gameui.common
{
	/// <summary>
	/// The in-level HUD (Data/Windows/LevelMainUI): the "LevelTasksPanel" and the "LevelInfoPopup".
	/// Created once by the boot manager and kept across levels; shown in the HUD layer while a
	/// level plays.
	/// </summary>
	public class LevelMainUIWindow : UIWindowBaseObject
	{
		private static readonly Str strLevelMainUIPath = Str.create("Data/Windows/LevelMainUI");

		private bool myIsLoadStarted;

		private LevelTasksPanel myLevelTasksPanel;
		private LevelInfoPopup myLevelInfoPopup;

		public LevelMainUIWindow()
		{
		}

		protected override void onCreated()
		{
			// createObject runs this before anything is loaded; loading the window's file builds
			// the children and runs it again.
			if (!myIsLoadStarted)
			{
				myIsLoadStarted = true;
				loadFromFile(strLevelMainUIPath);
				return;
			}

			base.onCreated();
			setWindowType(WindowType.HUD);
			// The HUD spans the screen; a collider of its own would take the clicks meant for the
			// level.
			clearHoverCollider();

			myLevelTasksPanel = getChildByName<LevelTasksPanel>("LevelTasksPanel");
			myLevelInfoPopup = getChildByName<LevelInfoPopup>("LevelInfoPopup");
			if (myLevelInfoPopup != null)
			{
				// A hover popup: in the modal Popup layer its "click to continue" prompt would
				// keep the level from getting that first click.
				myLevelInfoPopup.setWindowType(WindowType.Tooltip);
				myLevelInfoPopup.hideNow();
			}
		}

		/// <summary>
		/// Sets the panel up for the level just loaded.
		/// </summary>
		public void initialize()
		{
			if (myLevelTasksPanel != null)
			{
				myLevelTasksPanel.initialize();
			}
		}

		/// <summary>
		/// A shown HUD sits in the HUD layer, so its buttons get their clicks; a hidden one leaves
		/// it before the windows of a level are removed. Showing it again changes nothing.
		/// </summary>
		public void showUI(bool isShow)
		{
			if (isShow == gameObject.activeSelf)
			{
				return;
			}

			if (isShow)
			{
				showNow();
			}
			else
			{
				// The popup also sits in a layer of its own while shown; left there, it would be
				// destroyed with the level's windows.
				if (myLevelInfoPopup != null)
				{
					myLevelInfoPopup.hidePopup(true);
				}
				hideNow();
			}
		}

		public void toggleShowUI()
		{
			showUI(!gameObject.activeSelf);
		}
	}
}
