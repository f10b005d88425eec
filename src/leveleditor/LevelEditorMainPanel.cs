/*
 * Editor toolbar window. It holds the category and object drop-downs that pick what a click
 * places, the save, reload, exit and hide buttons, and checkboxes whose state is saved in
 * LevelEditorConfig. It also owns whichever additional window (properties, layers or globals)
 * LevelEditorMainWindow assigns through setAdditionalWindow. Showing, filling and clearing that
 * window are all gated on isAdditionalWindowVisible, which the Show Properties checkbox drives.
 * showAdditionalWindow and hideAdditionalWindow change the flag, and passing false leaves the
 * checkbox as it is, so the checkbox's own listener does not set itself again.
 */
using ni.animation.mesh;
using ni.camera;
using ni.game.based;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.screen;
using ni.ui;
using ni.utils.str;
using System.Collections.Generic;
using UnityEngine;

namespace ni.leveleditor
{
    public class LevelEditorMainPanel : UIWindowBase
    {
        /// <summary>
        /// Public because LevelEditorMainWindow attaches the exit confirmation to it.
        /// </summary>
        public NIButton myExitButton;
        NIButton myMoveToolbarButton;
        NIButton mySaveButton;
        NICheckbox myShowPropertiesCheckbox;
        NIButton myHideButton;
        /// <summary>
        /// Public because LevelEditorMainWindow reads it to decide whether the object info popup
        /// may appear.
        /// </summary>
        public NICheckbox myShowObjectsInfoCheckbox;
        NICheckbox myDefaultDecorCheckbox;

        NIDropDownList myCategoriesDropDownList;
        LevelEditorObjectsDropDownList myObjectsDropDownList;
        NIButton myShowUIButton;
        UIWindowBase myMainWindow;
        LevelEditorAdditionalWindow myAdditionalWindow;
        /// <summary>
        /// Logical visibility of the additional window. It starts false and is changed only by
        /// showAdditionalWindow and hideAdditionalWindow, and it is kept even while no window is
        /// assigned, so a window assigned later is shown if the flag is set.
        /// </summary>
        public bool isAdditionalWindowVisible = false;
        public LevelEditorMainPanel()
        {
        }

        /// <summary>
        /// Refills the objects list for the selected category. Index 0 is the "Spots" entry that
        /// onCreated puts first, and it lists spot type names; any other category lists that
        /// category's mesh types. Each branch installs its own per-button icon builder before
        /// initialize runs. Nothing happens if either drop-down is missing.
        /// </summary>
        void initializeObjectsDropDownList()
        {
            if (myObjectsDropDownList != null && myCategoriesDropDownList != null)
            {
                List<Str> names = null;

                if (myCategoriesDropDownList.getSelectedItemIndex() == 0)
                {
                    names = EELevelObject.getSpotTypeNames();

                    myObjectsDropDownList.setOnSetupItemButtonDelegate((index, btn) =>
                    {
                        // The button index is passed as the spot type, so the nth name is drawn as
                        // spot type n, and getSelectedSpotType relies on the same mapping.
                        myObjectsDropDownList.setSpot(index, index);
                    });
                }
                else
                {
                    names = MeshAnimator.getTypesForCategory(myCategoriesDropDownList.getSelectedItem().String);
                    // Sorted in place so the buttons appear alphabetically; the icon delegate
                    // reads names back from the list by index, so the list and the icons stay
                    // aligned.
                    names.Sort();

                    myObjectsDropDownList.setOnSetupItemButtonDelegate((index, btn) =>
                    {
                        Str str = myObjectsDropDownList.getItem(index);
                        // Half-extents of 0.24 by 0.24 are the box that setMesh scales each
                        // preview to fit.
                        myObjectsDropDownList.setMesh(index, str, new Vector2(0.24f, 0.24f));
                    });
                }

                myObjectsDropDownList.initialize(names);
            }
        }

        /// <summary>
        /// Replacing a window hides the old one at once. The new one is shown only if the
        /// visibility flag is already set, then placed horizontally at the saved X. The position is
        /// written back so it persists from the first use on.
        /// </summary>
        public void setAdditionalWindow(LevelEditorAdditionalWindow additionalWindow)
        {
            if (myAdditionalWindow != null && myAdditionalWindow != additionalWindow)
            {
                myAdditionalWindow.hideNow();
            }

            myAdditionalWindow = additionalWindow;

            if (myAdditionalWindow != null)
            {
                if (isAdditionalWindowVisible && myAdditionalWindow != null)
                {
                    myAdditionalWindow.show();
                }

                // With no saved X, the window sits flush with the right screen edge: for a right
                // edge at 10 and a width of 4, x = 10 - 2 = 8.
                float x = LevelEditorConfig.getFloat("AdditionalWindowPositionX", CameraUtils.getRightTopPoint().x - myAdditionalWindow.getWindowSize().x / 2);
                myAdditionalWindow.transform.position = myAdditionalWindow.transform.position.SetX(x);
                LevelEditorConfig.setFloat("AdditionalWindowPositionX", x);
            }
        }

        /// <summary>
        /// Adds a hidden restore button, with a plus icon, to the main window. The HIDE_EDITOR_UI
        /// action shows that button and hides the toolbar; clicking the button brings the toolbar
        /// back and hides the button again.
        /// </summary>
        public void setMainWindow(UIWindowBase mainWindow)
        {
            myMainWindow = mainWindow;

            myShowUIButton = createObject<NIButton>();
            myShowUIButton.setSprites("Textures/editor/editor_button0");
            myShowUIButton.applyModifications();
            myShowUIButton.setEnabled(true);
            myShowUIButton.setHoverable(true);
            var image = createObject<SpriteObject>();
            image.setSprite(Str.create("Textures/editor/plus_icon"));
            myShowUIButton.addChild(image, Vector3.zero);
            image.transform.SetLocalZ(-0.001f);
            myMainWindow.addChild(myShowUIButton, Vector3.zero);
            myShowUIButton.setActive(false);
            if (myShowUIButton != null)
            {
                myShowUIButton.addListener((btn) =>
                {
                    showUI();
                    if (myShowUIButton != null)
                    {
                        myShowUIButton.setActive(false);
                    }
                });
            }

            listenEvents<ActionEvent>((ActionEvent evt) =>
            {
                if (evt.ACTION == "HIDE_EDITOR_UI")
                {
                    if (myShowUIButton != null)
                    {
                        // The restore button is put exactly where the hide button was, so the user
                        // clicks the same spot to undo the hide.
                        myShowUIButton.transform.position = myHideButton.transform.position;
                        myShowUIButton.setActive(true);
                    }

                    hideUI();
                }
            });
        }

        /// <summary>
        /// The additional window comes back only if the checkbox is still checked. false keeps the
        /// checkbox untouched, and setupAdditionalWindow rebuilds its components because they may
        /// be stale.
        /// </summary>
        public void showUI()
        {
            show();

            if (myShowPropertiesCheckbox.isChecked())
            {
                showAdditionalWindow(false);
                setupAdditionalWindow();
            }
        }

        /// <summary>
        /// The checkbox is not cleared, so a later showUI can tell that the additional window
        /// should return.
        /// </summary>
        public void hideUI()
        {
            hide();

            if (myShowPropertiesCheckbox.isChecked())
            {
                hideAdditionalWindow(false);
            }
        }

        protected override void onCreated()
        {
            base.onCreated();

            myObjectsDropDownList = getChildByName<LevelEditorObjectsDropDownList>("ObjectsDropDownList");

            myCategoriesDropDownList = getChildByName<NIDropDownList>("CategoriesDropDownList");
            if (myCategoriesDropDownList != null)
            {
                List<string> categories = new List<string>();
                // "Spots" must stay at index 0, because initializeObjectsDropDownList treats that
                // index as the spot category.
                categories.Add("Spots");
                categories.AddRange(MeshAnimator.getNotEmptyCategories());

                myCategoriesDropDownList.initialize(categories);

                // Restores the last category, defaulting to "Spots". The objects list is then
                // built from that selection in the call below.
                myCategoriesDropDownList.setSelectedItem(Str.create(LevelEditorConfig.getString("LastSelectedObjectCategory", "Spots")));
                myCategoriesDropDownList.setOnSelectItemDelegate(() =>
                {
                    initializeObjectsDropDownList();
                    LevelEditorConfig.setString("LastSelectedObjectCategory", myCategoriesDropDownList.getSelectedItem().String);
                });
            }

            initializeObjectsDropDownList();

            mySaveButton = getChildByName<NIButton>("SaveButton");
            if (mySaveButton != null)
            {
                mySaveButton.addListener((btn) =>
                {
                    CheatManager.getEditor().cheatSaveLevel();
                    // Saves, then reloads straight into editor mode so the editor continues on the
                    // saved data.
                    CheatManager.getEditor().reloadLevelAndEnterEditorMode();
                });
            }

            NIButton reloadButton = getChildByName<NIButton>("ReloadButton");
            if (reloadButton != null)
            {
                reloadButton.addListener((btn) =>
                {
                    ConfirmationWindowMesh reloadLevelConfirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(Str.create("Data/Windows/ConfirmationBox0"), WindowType.System);
                    reloadLevelConfirmationWindow.setFirstText("%RELOAD_LEVEL?%");
                    reloadLevelConfirmationWindow.setActionButtonText("%YES_BTN%");
                    reloadLevelConfirmationWindow.setCancelButtonText("%NO_BTN%");
                    reloadLevelConfirmationWindow.setActionDelegate(() =>
                    {
                        // The confirmation box is destroyed before the reload. The No button gets
                        // no delegate, so declining only leaves the box to close.
                        reloadLevelConfirmationWindow.destroy();
                        CheatManager.getEditor().reloadLevelAndEnterEditorMode();
                    });
                });
            }

            myShowPropertiesCheckbox = getChildByName<NICheckbox>("ShowPropertiesCheckbox");
            // Queued rather than run inline. LevelEditorMainWindow opens this panel before it
            // chooses the additional window, so by the time this job runs a window can be assigned
            // for showAdditionalWindow to show. The default is to show it.
            Core.jobProcessor.queueJob(0, () =>
            {
                if (LevelEditorConfig.getBool("ShowAdditionalWindow", true))
                {
                    myShowPropertiesCheckbox.setChecked(true);
                    showAdditionalWindow(false);
                    setupAdditionalWindow();
                }
                else
                {
                    myShowPropertiesCheckbox.setChecked(false);
                    hideAdditionalWindow(false);
                }
            }, "InitShowPropertiesCheckboxJob");

            // The checkbox is the source of the change here, so both calls pass false. The new
            // state is saved for the next session.
            myShowPropertiesCheckbox.addListener((btn) =>
            {
                if (myShowPropertiesCheckbox.isChecked())
                {
                    showAdditionalWindow(false);
                    setupAdditionalWindow();
                }
                else
                {
                    hideAdditionalWindow(false);
                }

                LevelEditorConfig.setBool("ShowAdditionalWindow", myShowPropertiesCheckbox.isChecked());
            });

            myExitButton = getChildByName<NIButton>("ExitButton");

            myShowObjectsInfoCheckbox = getChildByName<NICheckbox>("ShowObjectsInfoCheckbox");
            if (myShowObjectsInfoCheckbox != null)
            {
                // Object info starts enabled when nothing is saved.
                myShowObjectsInfoCheckbox.setChecked(LevelEditorConfig.getBool("ShowObjectsInfo", true));

                myShowObjectsInfoCheckbox.addListener((b) =>
                {
                    LevelEditorConfig.setBool("ShowObjectsInfo", myShowObjectsInfoCheckbox.isChecked());
                });
            }

            myHideButton = getChildByName<NIButton>("HideButton");

            myDefaultDecorCheckbox = getChildByName<NICheckbox>("DefaultDecorCheckbox");
            if (myDefaultDecorCheckbox != null)
            {
                // Also applied in a queued job, with a default of true; the listener below saves
                // each change.
                Core.jobProcessor.queueJob(0, () =>
                {
                    myDefaultDecorCheckbox.setChecked(LevelEditorConfig.getBool("DefaultDecor", true));
                }, "InitDefaultDecorCheckboxJob");

                myDefaultDecorCheckbox.addListener((btn) =>
                {
                    LevelEditorConfig.setBool("DefaultDecor", myDefaultDecorCheckbox.isChecked());
                });
            }

            myMoveToolbarButton = getChildByName<NIButton>("MoveToolbarButton");
            if (myMoveToolbarButton != null)
            {
                myMoveToolbarButton.addListener((btn) =>
                {
                    Vector3 v = transform.position;
                    // Mirrors the toolbar across x = 0, for example x = -7 becomes 7.
                    // setWindowPosition then keeps it against that side's edge on the next screen
                    // resize.
                    transform.position = v.SetX(-v.x);
                });
            }

            listenEvents<ChangeScreenSizeEvent>((ChangeScreenSizeEvent evt) =>
            {
                // Each screen size change snaps the toolbar back to the screen edge on its side.
                setWindowPosition();
            });

            setWindowPosition();
        }

        /// <summary>
        /// The selected index doubles as the spot type, per setSpot's mapping, so this is
        /// meaningful only while the Spots category is selected.
        /// </summary>
        public int getSelectedSpotType()
        {
            return myObjectsDropDownList.getSelectedItemIndex();
        }

        public Str getSelectedObjectType()
        {
            return myObjectsDropDownList.getSelectedItem();
        }

        /// <summary>
        /// The sign of x picks the side, and x of exactly 0 counts as left. The window is then
        /// moved so its edge touches the screen edge; for a left edge at -10 and a width of 4, x =
        /// -10 + 2 = -8.
        /// </summary>
        void setWindowPosition()
        {
            Vector3 pos = transform.position;
            if (pos.x <= 0)
            {
                transform.position = pos.SetX(CameraUtils.getLeftBottomPoint().x + getWindowSize().x / 2);
            }
            else
            {
                transform.position = pos.SetX(CameraUtils.getRightTopPoint().x - getWindowSize().x / 2);
            }
        }

        /// <summary>
        /// Filling an invisible window is skipped; showUI and the checkbox call this again once it
        /// is shown.
        /// </summary>
        public void setupAdditionalWindow()
        {
            if (!isAdditionalWindowVisible)
            {
                return;
            }

            if (myAdditionalWindow != null)
            {
                myAdditionalWindow.setupComponents();
            }
        }

        public void clearAdditionalWindow()
        {
            if (!isAdditionalWindowVisible)
            {
                return;
            }

            if (myAdditionalWindow != null)
            {
                myAdditionalWindow.clearProperties();
            }
        }

        /// <summary>
        /// Idempotent: the window is shown only on a change from hidden to visible. The default
        /// true also checks the checkbox for callers outside it.
        /// </summary>
        public void showAdditionalWindow(bool initCheckbox = true)
        {
            if (!isAdditionalWindowVisible)
            {
                isAdditionalWindowVisible = true;

                if (myAdditionalWindow != null)
                {
                    myAdditionalWindow.show();
                }
            }

            if (initCheckbox)
            {
                myShowPropertiesCheckbox.setChecked(true);
            }
        }

        /// <summary>
        /// hideNow hides at once. As in showAdditionalWindow, false leaves the checkbox alone.
        /// </summary>
        public void hideAdditionalWindow(bool initCheckbox = true)
        {
            if (isAdditionalWindowVisible)
            {
                isAdditionalWindowVisible = false;

                if (myAdditionalWindow != null)
                {
                    myAdditionalWindow.hideNow();
                }
            }

            if (initCheckbox)
            {
                myShowPropertiesCheckbox.setChecked(false);
            }
        }
    } // class LevelEditorMainPanel
} // namespace ni.leveleditor
