/*
 * Builds the editor panel that shows and edits a dot's global status and move lock. onCreated
 * loads the window layout, adds it as a child, resolves the named controls and subscribes to
 * DotMovedEvent so the label tracks dot moves. initialize must be called for each dot shown: it
 * rebinds every control handler to that dot, so earlier dots stop receiving edits, then sets
 * checkbox states, the label, the data text and the reset button's visibility. Toggling the global
 * checkbox adds or removes the dot, repositions and recolors the selected entity's spot, and saves
 * the dots config.
 */
using ni.ee.components;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.spots;
using ni.serialization;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor {
    public class GlobalDotPanel: EditorPropertiesPanel {
        /// <summary>
        /// Layout file loaded into the panel window in onCreated.
        /// </summary>
        private static readonly Str strEditorGlobalDotPanelPath = Str.create("Data/windows/EditorGlobalDotPanel");
        private NICheckbox myLockDotMovingCheckbox;
        private NICheckbox myGlobalDotCheckbox;
        private TextObjectTMP myGlobalDotLabel;
        private TextObjectTMP myGlobalDotData;
        private NIButton myResetPosButton;
        private TextObjectTMP myResetPosText;

        public GlobalDotPanel(): base() {
        }

        protected override void onCreated() {
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>("GlobalDotPanel");
            myPanel.loadFromFile(strEditorGlobalDotPanelPath);
            addChild(myPanel);

            // Controls are found by name only after the layout is added as a child; initialize
            // checks the two checkboxes for null before binding them.
            myLockDotMovingCheckbox = getChildByName<NICheckbox>("LockDotMovingCheckbox");
            myGlobalDotCheckbox = getChildByName<NICheckbox>("GlobalDotCheckbox");
            myGlobalDotLabel = getChildByName<TextObjectTMP>("GlobalDotLabel");
            myGlobalDotData = getChildByName<TextObjectTMP>("GlobalDotData");
            myResetPosButton = getChildByName<NIButton>("ResetPosButton");
            myResetPosText = getChildByName<TextObjectTMP>("ResetPosText");

            Core.eventRouter.registerListener<DotMovedEvent>(dotMovedEvt => {
                // Dot moves are ignored outside editor mode and while isActiveDeeply reports
                // false, so a hidden panel does not rewrite its label.
                if (!Core.EDITOR_MODE || !isActiveDeeply()) {
                    return;
                }

                updateGlobalDotLabel(dotMovedEvt.dot);
            });
        }

        public void initialize(Dot dot) {
            if (myLockDotMovingCheckbox != null) {
                myLockDotMovingCheckbox.removeAllListeners();
                myLockDotMovingCheckbox.setChecked(CommonSerializer.isDotMovingLocked(dot));

                // This checkbox's listeners are cleared first, so only the handler for the current
                // dot writes its lock state.
                myLockDotMovingCheckbox.addListener(delegate (NIButtonBase btn) {
                    CommonSerializer.setLockDotMoving(dot, myLockDotMovingCheckbox.isChecked());
                });
            }

            if (myGlobalDotCheckbox != null) {
                myGlobalDotCheckbox.setChecked(DotsComponent.isGlobalDot(dot));
                myGlobalDotCheckbox.removeAllListeners();

                // Order inside the handler: change the global set, move the spot, show or hide the
                // reset controls, save, rebuild the additional window, then recolor the spot for
                // the new state.
                myGlobalDotCheckbox.addListener(delegate (NIButtonBase btn) {
                    if (myGlobalDotCheckbox.isChecked()) {
                        DotsComponent.addGlobalDot(dot);
                    } else {
                        DotsComponent.removeGlobalDot(dot);
                    }

                    // Spot move and recolor run only when the selected entity has a
                    // SerializerComponent; the other steps run either way.
                    SerializerComponent serCmp = CheatManager.getEditor().getSelectedEntity()
                        .getComponent<SerializerComponent>(SerializerComponent.index);

                    if (serCmp != null) {
                        serCmp.mySerializer.moveSpotToDotPosition(CheatManager.getEditor().getSelectedEntity(), dot);
                    }

                    myResetPosButton.setActive(myGlobalDotCheckbox.isChecked());
                    myResetPosText.setActive(myGlobalDotCheckbox.isChecked());

                    // Persists the global set right after the add or remove above.
                    DotsComponent.saveDotsConfig();

                    CheatManager.getEditor().levelEditorMainWindow.setupAdditionalWindow();
                    if (serCmp != null) {
                        serCmp.mySerializer.updateSpotForDotColor(dot);
                    }
                });

                // Cleared so that only the current dot's reset handler stays attached.
                myResetPosButton.removeAllListeners();
                myResetPosButton.addListener(delegate (NIButtonBase b) {
                    if (CheatManager.getEditor().getSelectedEntity() != null) {
                        SerializerComponent serCmp = CheatManager.getEditor().getSelectedEntity()
                            .getComponent<SerializerComponent>(SerializerComponent.index);

                        if (serCmp != null) {
                            // The stored global dot with the same id supplies the position; e.g.
                            // if it sits at (10, 5) and this dot was dragged to (12, 5), the dot
                            // goes back to (10, 5) and its spot follows.
                            Dot origin = DotsComponent.getGlobalDotById(dot.myId);
                            if (origin != null) {
                                dot.myPosition = origin.myPosition;
                                serCmp.mySerializer.moveSpotToDotPosition(CheatManager.getEditor().getSelectedEntity(), dot);
                                serCmp.mySerializer.updateSpotForDotColor(dot);
                            }
                        }
                    }
                });
            }

            updateGlobalDotLabel(dot);
            // Data text is shown only for global dots and is empty otherwise.
            myGlobalDotData.setTextAsIs(DotsComponent.isGlobalDot(dot) ? dot.myData.String : string.Empty);
            // Reset controls are visible only for global dots, the same rule the checkbox handler
            // applies after a toggle.
            myResetPosButton.setActive(DotsComponent.isGlobalDot(dot));
            myResetPosText.setActive(DotsComponent.isGlobalDot(dot));
        }

        /// <summary>
        /// Called from initialize and from each DotMovedEvent the panel accepts; the label gains
        /// "(moved)" when isGlobalMovedDot is true.
        /// </summary>
        private void updateGlobalDotLabel(Dot dot) {
            if (DotsComponent.isGlobalMovedDot(dot)) {
                myGlobalDotLabel.setTextAsIs("Global dot (moved)");
            } else {
                myGlobalDotLabel.setTextAsIs("Global dot");
            }
        }
    }
}
