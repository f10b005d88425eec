using ni.@async;
using ni.core;
using ni.game.based.ui;
using ni.utils.str;

namespace ni.ui
{
	/// <summary>
	/// Creates a player profile from the name typed in "NameInputField" (at most
	/// MaxPlayerNameLength characters) and makes it the current player. "OkButton" creates it,
	/// ignoring a blank name; "CancelButton" does not. Both call the close delegate and close the
	/// window.
	/// </summary>
	public class CreatePlayerWindow : UIWindowBaseObject
	{
		private VoidDelegate myClosedDelegate;
		private InputFieldObject myNameInputField;

		public CreatePlayerWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			myNameInputField = getChildByName<InputFieldObject>("NameInputField");
			if (myNameInputField != null)
			{
				myNameInputField.setCharacterLimit(SystemConstants.MaxPlayerNameLength);
			}

			NIButtonMesh okButton = getChildByName<NIButtonMesh>("OkButton");
			if (okButton != null)
			{
				okButton.addListener((btn) =>
				{
					string playerName = myNameInputField != null ? myNameInputField.getText().Trim() : string.Empty;
					if (!playerName.isValidString())
					{
						return;
					}

					BaseBootManager.tryToChangePlayer(Core.userProfile.createPlayer(playerName));
					close();
				});
			}

			NIButtonMesh cancelButton = getChildByName<NIButtonMesh>("CancelButton");
			if (cancelButton != null)
			{
				cancelButton.addListener((btn) =>
				{
					close();
				});
			}
		}

		public void setClosedDelegate(VoidDelegate closedDelegate)
		{
			myClosedDelegate = closedDelegate;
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
