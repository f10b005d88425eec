/*
 * Shows controls for ten editor layers and keeps them in sync with the editor and the config file.
 * On creation it reads the current level number. When there is one, it restores that level's
 * chosen layer and each layer's freeze and hide flags from config keys built from the level number
 * and layer index. It then sets the checkboxes from the editor's state. Checkbox handlers update
 * the editor, drop the selection on layers that become frozen or hidden, and write the new flag
 * back to config. setupComponents ticks only the checkbox of the editor's current layer.
 */
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;

namespace ni.leveleditor
{
	public class LevelEditorLayersWindow : LevelEditorAdditionalWindow
	{
		private NIButton myCloseButton;

		private NICheckbox myAutoSelectLayerCheckbox;

		/// <summary>
		/// Indexed by layer 0 to 9; the freeze and hide boxes are used without null checks, so the
		/// layout must contain all ten of each.
		/// </summary>
		private NICheckbox[] myFreezeLayerChecks = new NICheckbox[10];

		private NICheckbox[] myHideLayerChecks = new NICheckbox[10];

		private NICheckbox[] myCurrentLayerCheckboxes = new NICheckbox[10];

		protected override void onCreated()
		{
			base.onCreated();

			myCloseButton = getChildByName<NIButton>("CloseButton");
			if (myCloseButton != null)
			{
				myCloseButton.addListener(delegate (NIButtonBase btn)
				{
					// Only a button whose action is CLOSE_WINDOW destroys the window.
					if (btn.BUTTON_ACTION == "CLOSE_WINDOW")
					{
						destroy();
					}
				});
			}

			myAutoSelectLayerCheckbox = getChildByName<NICheckbox>("AutoSelectLayerCheckbox");
			if (myAutoSelectLayerCheckbox != null)
			{
				myAutoSelectLayerCheckbox.setChecked(LevelEditorConfig.getBool("AutoSelectLayer", true));
				myAutoSelectLayerCheckbox.addListener(delegate
				{
					LevelEditorConfig.setBool("AutoSelectLayer", myAutoSelectLayerCheckbox.isChecked());
				});
			}

			// Stays empty when there is no level object; the freeze and hide code then neither
			// reads nor writes per-level config.
			string currentLevelNum = string.Empty;
			LevelObject levelObject = global::ni.game.based.LevelObject.getLevelObject();
			if (levelObject != null)
			{
				currentLevelNum = levelObject.getLevelNum().ToString();
			}
			if (currentLevelNum.isValidString())
            {
				// With no saved entry, getInt returns 0, so layer 0 becomes current.
				CheatManager.getEditor().setCurrentLayer(LevelEditorConfig.getInt("Level" + currentLevelNum + "_ChosenLayer"), false);
			}

			for (int i = 0; i < 10; i++)
			{
				if (currentLevelNum.isValidString())
				{
					// Layers start unfrozen and visible when nothing has been saved yet, as the editor
					// starts them.
					bool freezeLayer = LevelEditorConfig.getBool("Level" + currentLevelNum + "_FreezeLayer" + i, false);
					CheatManager.getEditor().setLayerFreezing(i, freezeLayer);

					bool hideLayer = LevelEditorConfig.getBool("Level" + currentLevelNum + "_HideLayer" + i, false);
					CheatManager.getEditor().setLayerVisibility(i, !hideLayer);
				}

				myFreezeLayerChecks[i] = getChildByName<NICheckbox>("layer" + i + "FreezeCheck");
				myHideLayerChecks[i] = getChildByName<NICheckbox>("layer" + i + "HideCheck");

				// Copied per iteration so each closure captures its own layer index instead of the
				// shared loop variable.
				int layer = i;

				myFreezeLayerChecks[i].setChecked(CheatManager.getEditor().getLayerFreezing(i));
				myFreezeLayerChecks[i].addListener(delegate
				{
					bool value = myFreezeLayerChecks[layer].isChecked();
					CheatManager.getEditor().setLayerFreezing(layer, value);
					if (value)
					{
						CheatManager.getEditor().unSelectEntities(layer, true);
					}
					if (currentLevelNum.isValidString())
					{
						LevelEditorConfig.setBool("Level" + currentLevelNum + "_FreezeLayer" + layer, value);
					}
				});

				myHideLayerChecks[i].setChecked(!CheatManager.getEditor().getLayerVisibility(i));
				myHideLayerChecks[i].addListener(delegate
				{
					// value is visibility, the inverse of the hide box, while config stores the
					// hide flag; a ticked box hides the layer and saves true.
					bool value = !myHideLayerChecks[layer].isChecked();
					CheatManager.getEditor().setLayerVisibility(layer, value);
					if (!value)
					{
						CheatManager.getEditor().unSelectEntities(layer, true);
					}
					if (currentLevelNum.isValidString())
					{
						LevelEditorConfig.setBool("Level" + currentLevelNum + "_HideLayer" + layer, !value);
					}
				});

				myCurrentLayerCheckboxes[i] = getChildByName<NICheckbox>("currentLayerCheckbox" + i);
				if (myCurrentLayerCheckboxes[i] != null)
				{
					int layerIndex = i;
					myCurrentLayerCheckboxes[i].addListener(delegate
					{
						CheatManager.getEditor().setCurrentLayer(layerIndex, true);
						// Written even when currentLevelNum is empty, in which case the key is
						// Level_ChosenLayer.
						LevelEditorConfig.setInt("Level" + currentLevelNum + "_ChosenLayer", layerIndex);
					});
				}
			}

			NICheckbox allFreeze = getChildByName<NICheckbox>("FreezeAllCheck");
			allFreeze.addListener(delegate (NIButtonBase btn)
			{
				for (int i = 0; i < myFreezeLayerChecks.Length; i++)
				{
					// Each layer box takes the master box's state; entries are written with
					// autosave off, and the file is saved once after the loop.
					bool value = ((NICheckbox)btn).isChecked();
					myFreezeLayerChecks[i].setChecked(value);
					CheatManager.getEditor().setLayerFreezing(i, value);
					if (currentLevelNum.isValidString())
					{
						LevelEditorConfig.setBool("Level" + currentLevelNum + "_FreezeLayer" + i, value, false);
					}
				}
				LevelEditorConfig.save();
			});

			NICheckbox allHide = getChildByName<NICheckbox>("HideAllCheck");
			allHide.addListener(delegate (NIButtonBase btn)
			{
				for (int i = 0; i < myHideLayerChecks.Length; i++)
				{
					bool value = ((NICheckbox)btn).isChecked();
					// The hide box holds the hide flag, so the layer's visibility is set to its
					// negation.
					myHideLayerChecks[i].setChecked(value);
					CheatManager.getEditor().setLayerVisibility(i, !value);
					if (currentLevelNum.isValidString())
					{
						LevelEditorConfig.setBool("Level" + currentLevelNum + "_HideLayer" + i, value, false);
					}
				}
				LevelEditorConfig.save();
			});
		}

		public override void setupComponents()
		{
			for (int i = 0; i < myCurrentLayerCheckboxes.Length; i++)
			{
				if (myCurrentLayerCheckboxes[i] != null)
				{
					// Ticks only the box matching the editor's current layer and clears the rest.
					myCurrentLayerCheckboxes[i].setChecked(i == CheatManager.getEditor().getCurrentLayer());
				}
			}
		}
	}

}
