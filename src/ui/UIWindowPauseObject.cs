using ni.game.based.ui;
using ni.time;

namespace ni.ui
{
	/// <summary>
	/// The pause window: game time stands still while it is open and goes back to its earlier
	/// state when it closes, by its "ContinueButton" or with the level. Its other buttons act
	/// through their actions (REPLAY_LEVEL_WITH_CONFIRMATION, GOTO_MAP_WITH_CONFIRMATION...).
	/// </summary>
	public class UIWindowPauseObject : UIWindowBaseObject
	{
		private bool myWasPaused;

		public UIWindowPauseObject()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			// A level still waiting for its first click stays paused after the window closes.
			myWasPaused = TimeManager.isPaused;
			TimeManager.setPause(true);
			addDestroyHandler(delegate
			{
				TimeManager.setPause(myWasPaused);
			}, null);

			NIButtonMesh continueButton = getChildByName<NIButtonMesh>("ContinueButton");
			if (continueButton != null)
			{
				continueButton.addListener(delegate(NIButtonBaseMesh btn)
				{
					destroy();
				});
			}
		}
	}
}
