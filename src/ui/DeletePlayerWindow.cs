using ni.@async;
using ni.core;
using ni.game.based.ui;
using ni.user;

namespace ni.ui
{
	/// <summary>
	/// Asks whether to delete a player profile. "YesButton" deletes it, "NoButton" keeps it; both
	/// call the close delegate and close the window.
	/// </summary>
	public class DeletePlayerWindow : UIWindowBaseObject
	{
		private VoidDelegate myClosedDelegate;
		private int myPlayerIndex = -1;

		public DeletePlayerWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			NIButtonMesh yesButton = getChildByName<NIButtonMesh>("YesButton");
			if (yesButton != null)
			{
				yesButton.addListener((btn) =>
				{
					deletePlayer();
					close();
				});
			}

			NIButtonMesh noButton = getChildByName<NIButtonMesh>("NoButton");
			if (noButton != null)
			{
				noButton.addListener((btn) =>
				{
					close();
				});
			}
		}

		/// <summary>
		/// The window shows the name of that player in its "PlayerName" text.
		/// </summary>
		public void setPlayerIndex(int playerIndex)
		{
			myPlayerIndex = playerIndex;
			setTextAsIs("PlayerName", Core.userProfile.getPlayerName(playerIndex));
		}

		public void setClosedDelegate(VoidDelegate closedDelegate)
		{
			myClosedDelegate = closedDelegate;
		}

		/// <summary>
		/// Deleting the current player switches the game to the profile that is current afterwards.
		/// </summary>
		private void deletePlayer()
		{
			bool wasCurrent = myPlayerIndex == Core.userProfile.getCurrentPlayerIndex();
			Core.userProfile.deletePlayer(myPlayerIndex);
			Core.eventRouter.fireEvent(new DeletePlayerEvent());
			if (wasCurrent)
			{
				BaseBootManager.tryToChangePlayer(Core.userProfile.getCurrentPlayerIndex());
			}
		}

		private void close()
		{
			if (myClosedDelegate != null)
			{
				myClosedDelegate();
			}
			destroy();
		}
	}
}
