/*
 * Player-profile picker. A slide area lists every profile with the current player in the first
 * row, and clicking a row marks it selected by swapping button sprites. The Select, Delete and
 * Create buttons act on that choice through the user profile and child windows. setup rebuilds the
 * list and resets the selection to the current player.
 */
using ni.leveleditor;
using ni.core;
using ni.game;
using ni.utils.math;
using UnityEngine;
using ni.game.based;
using ni.game.based.ui;
using ni.app.tutorial;
using ni.ee;
using ni.ee.components;
using ni.ee.systems;
using ni.debug;
using ni.game.modules.visualizer;
using ni.communications.server;
using ni.utils.str;
using ni.tween;
using ni.events;


using ni.@async;
using ni.user;

namespace ni.ui {
	public class ChangePlayerWindow : UIWindowBase {

		private NISlideArea mySlider;
		//player index
		private int mySelectedPlayerIndex = -1;
		/// <summary>
		/// Current player at the last setup, compared when the window returns to top.
		/// </summary>
		private int myLoggedPlayerIndex = 0;

		private static readonly Str strDataWindows_deletePlayerWindow = Str.create("Data/Windows/deletePlayerWindow");
		private static readonly Str strDataWindows_infoWindow = Str.create("Data/Windows/infoWindow");
		private static readonly Str strDataWindows_createPlayerWindow1 = Str.create("Data/Windows/createPlayerWindow1");
		

		protected override void onCreated() {
			base.onCreated();
			mySlider = getChildByName<NISlideArea>("NISlideArea");
			NIButtonMesh selectButton = getChildByName<NIButtonMesh>("SelectPlayerButton");
			if (selectButton != null) {
				selectButton.addListener(delegate(NIButtonBaseMesh btn) {
					if (mySelectedPlayerIndex >= 0) {
						// The window closes right after the request, whatever its outcome.
						BaseBootManager.tryToChangePlayer(mySelectedPlayerIndex);
						destroy();
					}
				});
			}
			NIButtonMesh deleteButton = getChildByName<NIButtonMesh>("DeletePlayerButton");
			if (deleteButton != null) {
				deleteButton.addListener(delegate(NIButtonBaseMesh btn) {
					if (mySelectedPlayerIndex >= 0) {
						// Deletion is refused while only one profile exists, so the last profile
						// cannot be removed from here.
						if (Core.userProfile.getPlayersCount() > 1) {
							DeletePlayerWindow window = Core.windowManager.openWindow<DeletePlayerWindow>(strDataWindows_deletePlayerWindow, WindowType.System, Vector3.zero);
							window.setClosedDelegate(delegate {
								setup();
							});
							window.setPlayerIndex(mySelectedPlayerIndex);
						} else {
							InfoWindow windowErr = Core.windowManager.openWindow<InfoWindow>(strDataWindows_infoWindow, WindowType.System, Vector3.zero);
							windowErr.setInfoText("%UNABLE_TO_DELETE_SINGLE_PROFILE%");
						}
					}
				});
			}
			NIButtonMesh createButton = getChildByName<NIButtonMesh>("CreatePlayerButton");
			if (createButton != null) {
				createButton.addListener(delegate(NIButtonBaseMesh btn) {
					// Creation is blocked once the count reaches the limit, not only when it goes
					// above it.
					if (Core.userProfile.getPlayersCount() >= SystemConstants.MaxPlayerProfilesNumber) {
						InfoWindow windowErr = Core.windowManager.openWindow<InfoWindow>(strDataWindows_infoWindow, WindowType.System, Vector3.zero);
						windowErr.setInfoText("%REACHED_MAXIMUM_PLAYERS_NUMBER%");
					} else {
						Core.windowManager.openWindow<CreatePlayerWindow>(strDataWindows_createPlayerWindow1, WindowType.System, Vector3.zero).setClosedDelegate(delegate {
							setup();
						});
					}
				});
			}
			//start listening for events
			listenEvents<DeletePlayerEvent>(delegate(DeletePlayerEvent evt) {
				setup();
			});
			setup();
		}

		/// <summary>
		/// Rebuilds only if the logged-in player changed since the last setup; otherwise the user's
		/// pending selection is kept.
		/// </summary>
		public override void onWindowOnTopEvent() {
			if (myLoggedPlayerIndex != Core.userProfile.getCurrentPlayerIndex()) {
				setup();
			}
		}

		private void setup() {
			myLoggedPlayerIndex = Core.userProfile.getCurrentPlayerIndex();
			mySelectedPlayerIndex = Core.userProfile.getCurrentPlayerIndex();
			mySlider.resetContent();
			IGridLayout layout = mySlider.getContentContainer();
			layout.setGridItemTemplate("Data/Windows/PlayerNameItem");
			layout.setParameters(1, 0, 0.1f, 0);
			// Row ids run from 0 to count-1 and are mapped to player indices, so the current
			// player is listed first.
			layout.setup((uint)Core.userProfile.getPlayersCount(), delegate (int id, IWindowControl item) {
				int playerIndex = getPlayerIndexByLayoutItemId(id);
				item.getBaseObject().setTextAsIs("PlayerName", Core.userProfile.getPlayerName(playerIndex));
				NIButton button = item.getBaseObject().getChildByName<NIButton>("PlayerButton");
				if (button != null) {
					button.setSprites("Textures/ui/buttons/CP_btn_" + (playerIndex == mySelectedPlayerIndex ? "0" : "1"));
					button.removeAllListeners();
					button.addListener(delegate(NIButtonBase btn) {
						// If there is no visible view for the previous selection, the lookup
						// yields null and only the clicked button changes sprite.
						IWindowControl prevItem = mySlider.getContentContainer().getVisibleItemView(getLayoutItemIdByPlayerIndex(mySelectedPlayerIndex));
						if (prevItem != null) {
							NIButton prevButton = prevItem.getBaseObject().getChildByName<NIButton>("PlayerButton");
							if (prevButton != null) {
								prevButton.setSprites("Textures/ui/buttons/CP_btn_1");
							}
						}
						(btn as NIButton).setSprites("Textures/ui/buttons/CP_btn_0");
						mySelectedPlayerIndex = playerIndex;
					});
				}
			});
		}

		//slider data calculation

		private int getPlayerIndexByLayoutItemId(int id) {
			// Row 0 is the current player, and later rows list the others in order, skipping it.
			// With current index 2, row 0 maps to 2, row 1 to 0, row 2 to 1 and row 3 to 3.
			if (id == 0) {
				return Core.userProfile.getCurrentPlayerIndex(); 
			}
			if (id > Core.userProfile.getCurrentPlayerIndex()) {
				return id;
			}
			return id - 1;
		}
		
		private int getLayoutItemIdByPlayerIndex(int playerIndex) {
			// Inverse of getPlayerIndexByLayoutItemId. With current index 2, player 2 maps to row
			// 0, player 0 to row 1, player 1 to row 2 and player 3 to row 3.
			if (playerIndex == Core.userProfile.getCurrentPlayerIndex()) {
				return 0;
			}
			if (playerIndex > Core.userProfile.getCurrentPlayerIndex()) {
				return playerIndex;
			}
			return playerIndex + 1;
		}

		private void enablePlayerButton(IWindowControl item, bool isEnabled) {
			if (item != null) {
				NIButton button = item.getBaseObject().getChildByName<NIButton>("PlayerButton");
				if (button != null) {
					button.setEnabled(isEnabled);
				}
			}
		}
	}
}
