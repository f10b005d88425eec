/*
 * Edits the selected entity's mesh animator from a properties panel built from a window layout
 * file. onCreated loads the layout, finds each control by name and wires a handler to it. On every
 * change, that handler fetches the MeshAnimatorComponent of the currently selected entity and
 * writes the new value straight to its animator. initialize works the other way, copying the
 * animator's sequence, camera index, FPS, HSLA colour, flags and tiling into the controls, and
 * does nothing while the panel is folded. All tiling controls go through setupTiling, which
 * reapplies the whole tiling state from the checkbox and four spinners at once.
 */
using ni.game.based;
using ni.game.based.ui;
using ni.utils.pair;
using ni.editors;
using ni.editors.undo_redo;
using ni.ui;
using ni.utils.str;
using ni.common_classes;
using ni.ee;
using ni.ee.components;
using ni.animation.mesh;

namespace ni.leveleditor
{
    /// <summary>
    /// Every handler looks the component up again when it fires instead of caching it, so the panel
    /// acts on whichever entity is selected at the moment a control changes.
    /// </summary>
    public class MeshAnimatorComponentPanel : EditorPropertiesPanel
    {
        /// <summary>
        /// Layout loaded into myPanel by onCreated; every control name passed to getChildByName
        /// below has to exist in it.
        /// </summary>
        private static readonly Str strEditorMeshAnimatorComponentPanelPath = Str.create("Data/Windows/EditorMeshAnimatorComponentPanel");
        /// <summary>
        /// Filled from getSequences, so an item's index is the sequence index handed to
        /// setSequence.
        /// </summary>
        private NIDropDownList myMeshAnimatorSequenceList;
        private NIDropDownList myOrientationList;
        private NISpinControl myFpsSpinControl;
        private NISpinControl myHueSpinControl;
        private NISpinControl mySaturationSpinControl;
        private NISpinControl myLightnessSpinControl;
        private NISpinControl myAlphaSpinControl;
        private NICheckbox myUseAsTintCheckbox;
        private NICheckbox myUseAlphaWithColliderCheckbox;
        private NICheckbox myEnableAtRuntimeCheckbox;
        private NICheckbox myStopAnimationCheckbox;
        private NICheckbox myEnableTilingCheckbox;
        /// <summary>
        /// Tiling width and height are truncated to whole pixels by setupTiling.
        /// </summary>
        private NISpinControl myTilingWidthSpinControl;
        private NISpinControl myTilingHeightSpinControl;

        /// <summary>
        /// The two scale spinners are passed to tiling as floats, without the int cast used for
        /// width and height.
        /// </summary>
        private NISpinControl myTilingScaleXSpinControl;
        private NISpinControl myTilingScaleYSpinControl;
        public MeshAnimatorComponentPanel() : base()
        {
        }

        protected override void onCreated()
        {
            // Name under which the window control is created.
            myComponentPanelName = "MeshAnimatorComp.";
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorMeshAnimatorComponentPanelPath);
            // The layout is attached as a child before the lookups below, so its controls can be
            // found by name.
            addChild(myPanel);

            base.onCreated();

            myMeshAnimatorSequenceList = getChildByName<NIDropDownList>("MeshAnimatorSequenceList");
            myOrientationList = getChildByName<NIDropDownList>("OrientationList");
            myFpsSpinControl = getChildByName<NISpinControl>("FpsSpinControl");

            myHueSpinControl = getChildByName<NISpinControl>("HueSpinControl");
            mySaturationSpinControl = getChildByName<NISpinControl>("SaturationSpinControl");
            myLightnessSpinControl = getChildByName<NISpinControl>("LightnessSpinControl");
            myAlphaSpinControl = getChildByName<NISpinControl>("AlphaSpinControl");

            myUseAsTintCheckbox = getChildByName<NICheckbox>("UseAsTintCheckbox");
            myUseAlphaWithColliderCheckbox = getChildByName<NICheckbox>("UseAlphaWithColliderCheckbox");
            myEnableAtRuntimeCheckbox = getChildByName<NICheckbox>("EnableAtRuntimeCheckbox");
            myStopAnimationCheckbox = getChildByName<NICheckbox>("StopAnimationCheckbox");
            myEnableTilingCheckbox = getChildByName<NICheckbox>("EnableTilingCheckbox");

            myTilingWidthSpinControl = getChildByName<NISpinControl>("TilingWidthSpinControl");
            myTilingHeightSpinControl = getChildByName<NISpinControl>("TilingHeightSpinControl");
            myTilingWidthSpinControl = getChildByName<NISpinControl>("TilingWidthSpinControl");

            myTilingScaleXSpinControl = getChildByName<NISpinControl>("TilingScaleXSpinControl");
            myTilingScaleYSpinControl = getChildByName<NISpinControl>("TilingScaleYSpinControl");

            // Switching sequence calls setSequence, then re-reads the animator's camera index into
            // the orientation list so it matches the state after the switch, and refreshes the
            // main window's descriptor indicators.
            myMeshAnimatorSequenceList.setOnSelectItemDelegate(() =>
            {
                // The handlers assume an entity is selected: only a missing MeshAnimatorComponent
                // is skipped, and a null selection is not checked.
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (meshAnimator != null)
                {
                    meshAnimator.meshAnimator.setSequence(myMeshAnimatorSequenceList.getSelectedItemIndex(), false);
                    initOrientationList();
                    CheatManager.getEditor().levelEditorMainWindow.updateDescriptorIndicators();
                }
            });

            // Eight fixed entries whose item index is passed unchanged as the camera index, so
            // picking "3" calls setCameraIndex(3).
            myOrientationList.initialize(new string[] { "0", "1", "2", "3", "4", "5", "6", "7" });
            myOrientationList.setOnSelectItemDelegate(() =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                if (meshAnimator != null)
                {
                    meshAnimator.meshAnimator.setCameraIndex(myOrientationList.getSelectedItemIndex());
                }
            });

            // The float spinner value is truncated toward zero, so 29.9 becomes 29 FPS, and it
            // applies to the current sequence only.
            myFpsSpinControl.setOnValueChangeDelegate((float value) =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                if (meshAnimator != null)
                {
                    meshAnimator.meshAnimator.setCurrentSequenceFPS((int)value);
                }
            });

            // Each of the four colour spinners rebuilds the full HSLA vector. The changed value
            // comes from the argument and the other three are read from their spinners, each
            // converted from editor units with LevelEditorUtils, so setHSLA always receives all
            // four components.
            myHueSpinControl.setOnValueChangeDelegate((float value) =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                if (meshAnimator != null)
                {
                    float unityHue = LevelEditorUtils.editorHueToUnityHue((int)value);
                    float unitySaturation = LevelEditorUtils.editorSaturationToUnitySaturation((int)mySaturationSpinControl.getValue());
                    float unityLightness = LevelEditorUtils.editorLightnessToUnityLightness((int)myLightnessSpinControl.getValue());
                    float unityAlpha = LevelEditorUtils.editorAlphaToUnityAlpha((int)myAlphaSpinControl.getValue());

                    meshAnimator.meshAnimator.setHSLA(new UnityEngine.Vector4(unityHue, unitySaturation, unityLightness, unityAlpha));
                }
            });

            mySaturationSpinControl.setOnValueChangeDelegate((float value) =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                if (meshAnimator != null)
                {
                    float unityHue = LevelEditorUtils.editorHueToUnityHue((int)myHueSpinControl.getValue());
                    float unitySaturation = LevelEditorUtils.editorSaturationToUnitySaturation((int)value);
                    float unityLightness = LevelEditorUtils.editorLightnessToUnityLightness((int)myLightnessSpinControl.getValue());
                    float unityAlpha = LevelEditorUtils.editorAlphaToUnityAlpha((int)myAlphaSpinControl.getValue());

                    meshAnimator.meshAnimator.setHSLA(new UnityEngine.Vector4(unityHue, unitySaturation, unityLightness, unityAlpha));
                }
            });

            myLightnessSpinControl.setOnValueChangeDelegate((float value) =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                if (meshAnimator != null)
                {
                    float unityHue = LevelEditorUtils.editorHueToUnityHue((int)myHueSpinControl.getValue());
                    float unitySaturation = LevelEditorUtils.editorSaturationToUnitySaturation((int)mySaturationSpinControl.getValue());
                    float unityLightness = LevelEditorUtils.editorLightnessToUnityLightness((int)value);
                    float unityAlpha = LevelEditorUtils.editorAlphaToUnityAlpha((int)myAlphaSpinControl.getValue());

                    meshAnimator.meshAnimator.setHSLA(new UnityEngine.Vector4(unityHue, unitySaturation, unityLightness, unityAlpha));
                }
            });

            myAlphaSpinControl.setOnValueChangeDelegate((float value) =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (meshAnimator != null)
                {
                    float unityHue = LevelEditorUtils.editorHueToUnityHue((int)myHueSpinControl.getValue());
                    float unitySaturation = LevelEditorUtils.editorSaturationToUnitySaturation((int)mySaturationSpinControl.getValue());
                    float unityLightness = LevelEditorUtils.editorLightnessToUnityLightness((int)myLightnessSpinControl.getValue());
                    float unityAlpha = LevelEditorUtils.editorAlphaToUnityAlpha((int)value);

                    meshAnimator.meshAnimator.setHSLA(new UnityEngine.Vector4(unityHue, unitySaturation, unityLightness, unityAlpha));
                }
            });

            // Toggles setUseHSLAMultiple; initialize reads the same state back through
            // isHSLAMultipleUsed.
            myUseAsTintCheckbox.addListener((NIButtonBase btn) =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (meshAnimator != null)
                {
                    meshAnimator.meshAnimator.setUseHSLAMultiple(myUseAsTintCheckbox.isChecked(), false);
                }
            });

            // This flag and the two below are stored as fields on the animator's base object
            // rather than through animator methods, and initialize reads them from the same place.
            myUseAlphaWithColliderCheckbox.addListener((NIButtonBase btn) =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (meshAnimator != null)
                {
                    meshAnimator.meshAnimator.getBaseObject().useAlphaWithCollider = myUseAlphaWithColliderCheckbox.isChecked();
                }
            });

            myEnableAtRuntimeCheckbox.addListener((NIButtonBase btn) =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (meshAnimator != null)
                {
                    meshAnimator.meshAnimator.getBaseObject().enableAtRuntime = myEnableAtRuntimeCheckbox.isChecked();
                }
            });

            // Besides storing the flag, this checkbox acts at once: checked calls stop(null),
            // unchecked calls play().
            myStopAnimationCheckbox.addListener((NIButtonBase btn) =>
            {
                MeshAnimatorComponent meshAnimator = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (meshAnimator != null)
                {
                    meshAnimator.meshAnimator.getBaseObject().stopAnimation = myStopAnimationCheckbox.isChecked();
                    if (myStopAnimationCheckbox.isChecked())
                    {
                        meshAnimator.meshAnimator.stop(null);
                    }
                    else
                    {
                        meshAnimator.meshAnimator.play();
                    }
                }
            });

            // Every tiling control calls setupTiling, so one change reapplies width, height and
            // both scales together.
            myEnableTilingCheckbox.addListener((NIButtonBase btn) =>
            {
                setupTiling();
            });
            
            myTilingHeightSpinControl.setOnValueChangeDelegate((float value) =>
            {
                setupTiling();
            });
            myTilingWidthSpinControl.setOnValueChangeDelegate((float value) =>
            {
                setupTiling();
            });
            myTilingScaleXSpinControl.setOnValueChangeDelegate((float value) =>
            {
                setupTiling();
            });
            myTilingScaleYSpinControl.setOnValueChangeDelegate((float value) =>
            {
                setupTiling();
            });
        }

        /// <summary>
        /// Copies the selected entity's animator state into the controls. It returns early when the
        /// panel is folded, leaving the previous values shown, and a missing component also leaves
        /// every control untouched.
        /// </summary>
        public void initialize()
        {
            if (checkIsFolded())
            {
                return;
            }

            MeshAnimatorComponent meshAnimatorComponent = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (meshAnimatorComponent != null)
            {
                // The list is rebuilt from this animator before its current index is selected, so
                // the index refers to this animator's sequences.
                myMeshAnimatorSequenceList.initialize(meshAnimatorComponent.meshAnimator.getSequences());
                myMeshAnimatorSequenceList.setSelectedItemIndex(meshAnimatorComponent.meshAnimator.getCurrentSequenceIndex());

                initOrientationList();

                myFpsSpinControl.setValue(meshAnimatorComponent.meshAnimator.getCurrentSequenceFPS(), false);

                // x, y, z and w hold hue, saturation, lightness and alpha, each converted to
                // editor units, the reverse of the conversions in the handlers.
                UnityEngine.Vector4 hsla = meshAnimatorComponent.meshAnimator.getHSLA();
                myHueSpinControl.setValue(LevelEditorUtils.unityHueToEditorHue(hsla.x), false);
                mySaturationSpinControl.setValue(LevelEditorUtils.unitySaturationToEditorSaturation(hsla.y), false);
                myLightnessSpinControl.setValue(LevelEditorUtils.unityLightnessToEditorLightness(hsla.z), false);
                myAlphaSpinControl.setValue(LevelEditorUtils.unityAlphaToEditorAlpha(hsla.w), false);

                myUseAlphaWithColliderCheckbox.setChecked(meshAnimatorComponent.meshAnimator.getBaseObject().useAlphaWithCollider);
                myUseAsTintCheckbox.setChecked(meshAnimatorComponent.meshAnimator.isHSLAMultipleUsed());
                myEnableAtRuntimeCheckbox.setChecked(meshAnimatorComponent.meshAnimator.getBaseObject().enableAtRuntime);
                myStopAnimationCheckbox.setChecked(meshAnimatorComponent.meshAnimator.getBaseObject().stopAnimation);

                // Tiling exists only on MeshAnimatorImpl; for any other animator type the tiling
                // controls keep whatever values they had.
                MeshAnimatorImpl meshAnimatorImpl = meshAnimatorComponent.meshAnimator as MeshAnimatorImpl;
                if (meshAnimatorImpl != null)
                {
                    myEnableTilingCheckbox.setChecked(meshAnimatorImpl.isTiled());
                    myTilingWidthSpinControl.setValue(meshAnimatorImpl.getTilingWidthInPixels(), false);
                    myTilingHeightSpinControl.setValue(meshAnimatorImpl.getTilingHeightInPixels(), false);
                    myTilingScaleXSpinControl.setValue(meshAnimatorImpl.getTilingScaleX(), false);
                    myTilingScaleYSpinControl.setValue(meshAnimatorImpl.getTilingScaleY(), false);
                }
            }
        }

        /// <summary>
        /// Selects the animator's current camera index in the orientation list, whose eight entries
        /// cover indices 0 to 7; called from initialize and after a sequence switch.
        /// </summary>
        private void initOrientationList()
        {
            MeshAnimatorComponent meshAnimatorComponent = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (meshAnimatorComponent != null)
            {
                if (myOrientationList != null)
                {
                    myOrientationList.setSelectedItemIndex(meshAnimatorComponent.meshAnimator.getCameraIndex());
                }
            }
        }

        /// <summary>
        /// Reapplies tiling from all tiling controls at once. Nothing happens if the selected
        /// entity has no component or its animator is not a MeshAnimatorImpl.
        /// </summary>
        public void setupTiling()
        {
            MeshAnimatorComponent meshAnimatorComponent = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (meshAnimatorComponent != null)
            {
                MeshAnimatorImpl meshAnimatorImpl = meshAnimatorComponent.meshAnimator as MeshAnimatorImpl;
                if (meshAnimatorImpl != null)
                {
                    if (myEnableTilingCheckbox.isChecked())
                    {
                        // Width and height are cast to int, so a width of 64.8 becomes 64; the
                        // scales go through unchanged.
                        meshAnimatorImpl.tiling((int)myTilingWidthSpinControl.getValue(), (int)myTilingHeightSpinControl.getValue(),  myTilingScaleXSpinControl.getValue(), myTilingScaleYSpinControl.getValue());
                    }
                    else
                    {
                        // When the checkbox is unchecked, tiling is reset no matter what the
                        // spinners hold.
                        meshAnimatorImpl.resetTiling();
                    }
                }
            }
        }
    }
}
