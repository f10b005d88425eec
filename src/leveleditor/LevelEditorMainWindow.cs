/*
 * Top-level level editor window and its factory. On creation it opens the toolbar panel and the
 * properties, layers and globals windows, hidden, then restores the last chosen additional window
 * type and opens a hidden tooltip for object info. A left click off the toolbar places the
 * selected object type on the current layer. The exit button offers to save before closing the
 * editor and replaying the level. The additional-window methods forward to the panel, and
 * properties updates pass through only while that window is both current and visible.
 */
using ni.@async;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor
{
    public class LevelEditorMainWindowFabric : BaseObjectFabric<LevelEditorMainWindow>
    {
        public LevelEditorMainWindowFabric() : base(true)
        {

        }
    } // class LevelEditorMainWindowFabric

    public class LevelEditorMainWindow : UIWindowBase
    {
        public static readonly Str strName = Str.create("LevelEditorMainWindow");

        LevelEditorMainPanel myMainPanel;
        /// <summary>
        /// Tracks the chosen additional window, which the properties updates at the end of the
        /// class check.
        /// </summary>
        AdditionalWindowType myCurrentAdditionalWindowType;

        LevelEditorObjectInfoPopup myObjectInfoPopup;
        LevelEditorPropertiesWindow myPropertiesWindow;
        LevelEditorLayersWindow myLayersWindow;
        LevelEditorGlobalsWindow myGlobalsWindow;

        /// <summary>
        /// The pending delayed show of the info popup, kept so that a newer request can cancel an
        /// older one.
        /// </summary>
        FunctionJob myShowObjectInfoPopupJob;

        public LevelEditorMainWindow() : base()
        {

        }

        protected override void onCreated()
        {
            base.onCreated();

            myMainPanel = Core.windowManager.openWindow<LevelEditorMainPanel>(Str.create("Data/Windows/EditorMainPanel"), WindowType.SystemTopNoModal);
            // Must run right after opening, so the restore button and the HIDE_EDITOR_UI handler
            // are in place.
            myMainPanel.setMainWindow(this);

            myPropertiesWindow = Core.windowManager.openWindow<LevelEditorPropertiesWindow>(Str.create("Data/Windows/EditorPropertiesWindow"), WindowType.SystemTopNoModal);
            // Each additional window starts hidden; the panel shows only the assigned one, and
            // only if its visibility flag is set.
            myPropertiesWindow.hideNow();

            myLayersWindow = Core.windowManager.openWindow<LevelEditorLayersWindow>(Str.create("Data/Windows/EditorLayersWindow"), WindowType.SystemTopNoModal);
            myLayersWindow.hideNow();

            myGlobalsWindow = Core.windowManager.openWindow<LevelEditorGlobalsWindow>(Str.create("Data/Windows/EditorGlobalsWindow"), WindowType.SystemTopNoModal);
            myGlobalsWindow.hideNow();

            // -1 means no type was ever saved, so properties is the first choice.
            int additionalWindowType = LevelEditorConfig.getInt("LastAdditionalWindowType", -1);
            if (additionalWindowType < 0)
            {
                setAdditionalWindowType(AdditionalWindowType.PROPERTIES);
            }
            else
            {
                setAdditionalWindowType((AdditionalWindowType)additionalWindowType);
            }

            myObjectInfoPopup = Core.windowManager.openWindow<LevelEditorObjectInfoPopup>(Str.create("Data/Windows/EditorObjectInfoPopup"), WindowType.Tooltip);
            myObjectInfoPopup.hideNow();

            listenEvents<MouseClickEvent>((evt) =>
            {
                if (evt.isLeftButtonClick)
                {
                    // Clicks over the toolbar never place objects.
                    if (!myMainPanel.isMouseHovered() && Core.windowManager.isAnyControlPressed())
                    {
                        // Nothing is placed on a frozen or hidden layer.
                        if (!CheatManager.getEditor().isCurrentLayerFrozen() && CheatManager.getEditor().isCurrentLayerVisible())
                        {
                            Str type = getSelectedObjectType();
                            CheatManager.getEditor().addObject(type);

                            // Only placing a spot rebuilds the level graph, and the rebuild runs
                            // in a queued job after the add.
                            if (EELevelObject.getSpotTypeNames().IndexOf(type) != -1)
                            {
                                Core.jobProcessor.queueJob(0, () =>
                                {
                                    EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
                                    levelObject.buildGraph();
                                }, "BuildGraphJob");
                            }
                        }
                    }
                }
            });

            if (myMainPanel.myExitButton != null)
            {
                myMainPanel.myExitButton.addListener((btn) =>
                {
                    ConfirmationWindowMesh confirmationBox = Core.windowManager.openWindow<ConfirmationWindowMesh>(Str.create("Data/Windows/ConfirmationBox0"), WindowType.System);
                    confirmationBox.setFirstText("%SAVE_LEVEL_CHANGES?%");
                    confirmationBox.setActionButtonText("%YES_BTN%");
                    confirmationBox.setCancelButtonText("%NO_BTN%");
                    // Yes saves before closing and replaying; the closed delegate closes and
                    // replays without saving.
                    confirmationBox.setActionDelegate(() =>
                    {
                        CheatManager.getEditor().cheatSaveLevel();
                        CheatManager.getEditor().closeEditor();
                        Core.getBootManager().replayLevel();
                    });
                    confirmationBox.setClosedDelegate(() =>
                    {
                        CheatManager.getEditor().closeEditor();
                        Core.getBootManager().replayLevel();
                    });
                });
            }
        }

        public Str getSelectedObjectType()
        {
            return myMainPanel.getSelectedObjectType();
        }

        /// <summary>
        /// Does nothing while the left button is held or the info checkbox is off. Otherwise it
        /// hides the popup, fills it with the entity's serializer info, moves it to the entity's x
        /// and y (keeping its own z), and shows it after a delay of 100. A null entity only hides
        /// the popup.
        /// </summary>
        public void showObjectInfoPopup(Entity entity)
        {
            if (myObjectInfoPopup != null && !Core.windowManager.isLBPressed())
            {
                if (myMainPanel.myShowObjectsInfoCheckbox != null && myMainPanel.myShowObjectsInfoCheckbox.isChecked())
                {
                    myObjectInfoPopup.hideNow();

                    if (entity != null)
                    {
                        myObjectInfoPopup.setInfoText(entity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer.getInfo());

                        TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        myObjectInfoPopup.transform.position = new Vector3(transformData.x, transformData.y, myObjectInfoPopup.transform.position.z);

                        if (myShowObjectInfoPopupJob != null)
                        {
                            // Cancels any earlier pending show, so only the latest hovered
                            // entity's popup appears.
                            Core.jobProcessor.cancelJob(myShowObjectInfoPopupJob);
                            myShowObjectInfoPopupJob = null;
                        }

                        myShowObjectInfoPopupJob = Core.jobProcessor.queueJob(100, () =>
                        {
                            if (myObjectInfoPopup != null)
                            {
                                myObjectInfoPopup.showNow();
                            }
                        }, "ShowObjectInfoPopupJob");
                    }
                }
            }
        }

        public void hideObjectInfoPopup()
        {
            // Hides only when the popup is active in the hierarchy.
            if (myObjectInfoPopup != null && myObjectInfoPopup.isActiveDeeply())
            {
                myObjectInfoPopup.hideNow();
            }
        }

        #region Additional window
        public AdditionalWindowType getCurrentAdditionalWindowType()
        {
            return myCurrentAdditionalWindowType;
        }

        public void setupAdditionalWindow()
        {
            myMainPanel.setupAdditionalWindow();
        }

        /// <summary>
        /// Any value outside the three windows clears the panel's window and records NONE. The
        /// given value is still saved as passed.
        /// </summary>
        public void setAdditionalWindowType(AdditionalWindowType type)
        {
            switch (type)
            {
                case AdditionalWindowType.PROPERTIES:
                    myMainPanel.setAdditionalWindow(myPropertiesWindow);
                    myCurrentAdditionalWindowType = AdditionalWindowType.PROPERTIES;
                    break;
                case AdditionalWindowType.LAYERS:
                    myMainPanel.setAdditionalWindow(myLayersWindow);
                    myCurrentAdditionalWindowType = AdditionalWindowType.LAYERS;
                    break;
                case AdditionalWindowType.GLOBALS:
                    myMainPanel.setAdditionalWindow(myGlobalsWindow);
                    myCurrentAdditionalWindowType = AdditionalWindowType.GLOBALS;
                    break;
                default:
                    myMainPanel.setAdditionalWindow(null);
                    myCurrentAdditionalWindowType = AdditionalWindowType.NONE;
                    break;
            }

            LevelEditorConfig.setInt("LastAdditionalWindowType", (int)type);
        }

        public void clearAdditionalWindow()
        {
            myMainPanel.clearAdditionalWindow();
        }

        /// <summary>
        /// Does nothing unless the properties window is both current and visible, so a hidden or
        /// swapped-out window is never refreshed.
        /// </summary>
        public void updateTransformProperty()
        {
            if (myMainPanel.isAdditionalWindowVisible && myCurrentAdditionalWindowType == AdditionalWindowType.PROPERTIES)
            {
                myPropertiesWindow.updateTransformProperty();
            }
        }

        public void updateDescriptorIndicators()
        {
            if (myMainPanel.isAdditionalWindowVisible && myCurrentAdditionalWindowType == AdditionalWindowType.PROPERTIES)
            {
                myPropertiesWindow.updateDescriptorIndicators();
            }
        }
        #endregion
    } // class LevelEditorMainWindow
} // namespace ni.leveleditor
