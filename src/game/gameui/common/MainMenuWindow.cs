using dracula.ui;
using ni.game.based.ui;
using ni.ui;
using ni.user;

namespace ni.game.gameui.common
{
	/// <summary>
	/// The main menu (Data/Windows/mainMenuStandard): the player's name in "UserName" and, for each
	/// gameplay mode, an optional "GameplayModeButton_&lt;mode&gt;" that selects the mode and, while
	/// hovered, shows the "GameplayModesTooltip" with "%GAMEPLAY_MODE_&lt;MODE&gt;%". Its other
	/// buttons act through their actions (GOTO_MAP, GOTO_OPTIONS, CHANGE_PLAYER...). A change of
	/// player shows the new player's name.
	/// </summary>
	public class MainMenuWindow : UIWindowBaseObject
	{
		/// <summary>
		/// The tooltip of the menu last created; hidden when a level or window loads.
		/// </summary>
		public static BonusButtonInfoPopup myGameplayModesTooltip;

		public MainMenuWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			myGameplayModesTooltip = getChildByName<BonusButtonInfoPopup>("GameplayModesTooltip");

			listenEvents<ChangePlayerEvent>(delegate
			{
				setUserName(Core.userProfile.getCurrentPlayerName());
			});

			for (int i = 0; i < Core.getGameModesCount(); i++)
			{
				string mode = Core.getGameMode(i);
				NIButtonMesh modeButton = getChildByName<NIButtonMesh>("GameplayModeButton_" + mode);
				if (modeButton == null)
				{
					continue;
				}

				modeButton.addListener(delegate(NIButtonBaseMesh btn)
				{
					Core.setGameplayMode(mode);
				});

				if (myGameplayModesTooltip != null)
				{
					BonusButtonInfoPopup tooltip = myGameplayModesTooltip;
					modeButton.addOnRaycastEnterDelegate(delegate
					{
						tooltip.setTexts("%GAMEPLAY_MODE_" + mode.ToUpperInvariant() + "%");
						tooltip.showPopup(modeButton.transform.position);
					});
					modeButton.addOnRaycastLeaveDelegate(delegate
					{
						tooltip.hidePopup();
					});
				}
			}
		}

		public void setUserName(string userName)
		{
			setTextAsIs("UserName", userName);
		}
	}
}
