/*
 * Edits animation settings stored per object type in the MeshAnimator registry rather than on one
 * entity. initialize binds the panel to a component's animator and shows the saved FPS for its
 * current sequence, the object's category and its sequence list. It also wires handlers that
 * update the registry and, for FPS, every matching entity in the level. apply and resetToDefaults
 * both end with saveRegistry; the handlers never save.
 */
using System;
using System.Collections.Generic;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.pair;
using ni.editors;
using ni.editors.undo_redo;
using ni.ui;
using ni.animation.mesh;
using ni.utils.str;
using ni.constants;
using ni.common_classes;
using ni.debug;
using ni.ee;
using ni.ee.components;
using ni.algo.collection;

namespace ni.leveleditor
{
    public class MeshAnimatorGlobalPropertiesPanel : EditorPropertiesPanel
    {
        private static readonly Str strEditorMeshAnimatorGlobalPropertiesPath = Str.create("Data/Windows/EditorMeshAnimatorGlobalProperties");
        private NISpinControl myFPSSpinControl;
        private NIDropDownList myMoveToCategoryDropDownList;
        private NIDropDownList mySequenceDropDownList;
        /// <summary>
        /// Set by initialize and read later by the handlers and by resetToDefaults, so those need
        /// initialize to have run first.
        /// </summary>
        private MeshAnimator myMeshAnimator;

        public MeshAnimatorGlobalPropertiesPanel() : base()
        {
        }

        protected override void onCreated()
        {
            myComponentPanelName = "MeshAnimatorGlobals";
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorMeshAnimatorGlobalPropertiesPath);
            addChild(myPanel);

            base.onCreated();

            myFPSSpinControl = getChildByName<NISpinControl>("FPSSpin");
            myMoveToCategoryDropDownList = getChildByName<NIDropDownList>("MoveToCategoryDropDownList");
            mySequenceDropDownList = getChildByName<NIDropDownList>("SequenceDropDownList");
        }

        public void initialize(MeshAnimatorComponent meshAnimatorComponent)
        {
            if (checkIsFolded())
            {
                return;
            }

            myMeshAnimator = meshAnimatorComponent.meshAnimator;
            // A result of -1 means no FPS is saved for this object and sequence, so the spinner
            // falls back to 30.
            int savedFPS = MeshAnimator.getFPSFromRegistry(myMeshAnimator.getName().String, myMeshAnimator.getCurrentSequenceName().String);
            if (savedFPS != -1)
            {
                myFPSSpinControl.setValue(savedFPS, false);
            }
            else
            {
                myFPSSpinControl.setValue(30f, false);
            }

            // The handler reads myMeshAnimator and its current sequence when it fires, so an FPS
            // edit made after a sequence switch targets the newly selected sequence. Each edit is
            // written both to live entities and to the registry.
            myFPSSpinControl.setOnValueChangeDelegate((float value) =>
            {
                applyFPSToEntities(myMeshAnimator.getName(), myMeshAnimator.getCurrentSequenceName(), (int)value);
                MeshAnimator.setFPSToRegistry(myMeshAnimator.getName().String, myMeshAnimator.getCurrentSequenceName().String, (int)value);
            });

            myMoveToCategoryDropDownList.initialize(MeshAnimator.getCategories());
            myMoveToCategoryDropDownList.setSelectedItem(Str.create(MeshAnimator.getCategory(myMeshAnimator.getName())));
            myMoveToCategoryDropDownList.setOnSelectItemDelegate(() =>
            {
                // Writes the chosen category under the object's name; it is saved only when apply
                // or resetToDefaults runs.
                MeshAnimator.setObjectCategoryToRegistry(myMeshAnimator.getName().String, myMoveToCategoryDropDownList.getSelectedItem().String);
            });

            mySequenceDropDownList.initialize(myMeshAnimator.getSequences());
            mySequenceDropDownList.setOnSelectItemDelegate(() =>
            {
                // Choosing a sequence switches the animator and reloads the FPS spinner from that
                // sequence's FPS.
                myMeshAnimator.setSequence(mySequenceDropDownList.getSelectedItemIndex(), false);
                myFPSSpinControl.setValue(myMeshAnimator.getCurrentSequenceFPS(), true);
            });

            mySequenceDropDownList.setSelectedItemIndex(myMeshAnimator.getCurrentSequenceIndex());
        }

        public void apply() {
            MeshAnimator.saveRegistry();
        }

        /// <summary>
        /// Walks layers 0 to 9 of the level object. For each entity whose serializer object type
        /// equals objectType and that has a MeshAnimatorComponent, it sets the FPS of the named
        /// sequence. Entities without a SerializerComponent are skipped, and nothing happens if the
        /// level object is not an EELevelObject.
        /// </summary>
        private void applyFPSToEntities(Str objectType, Str sequenceName, int fps)
        {
            EELevelObject editorLevelObject = LevelObject.getLevelObject() as EELevelObject;
            if (editorLevelObject != null)
            {
                for (int layerIndex = 0; layerIndex < 10; layerIndex++)
                {
                    List<Entity> layerEntities = editorLevelObject.getEntities(layerIndex);
                    for (int i = 0; i < layerEntities.Count; i++)
                    {
                        Entity entity = layerEntities[i];
                        SerializerComponent serializerComponent = entity.getComponent<SerializerComponent>(SerializerComponent.index);
                        if (serializerComponent != null)
                        {
                            if (objectType == serializerComponent.mySerializer.getObjectType())
                            {
                                if (entity.hasComponent(MeshAnimatorComponent.index))
                                {
                                    MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                                    meshAnimatorComponent.meshAnimator.setSequenceFPS(sequenceName, fps);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes 30 FPS for every sequence of the object, removes its category, then saves.
        /// Entities already placed in the level are not changed, because applyFPSToEntities is not
        /// called here.
        /// </summary>
        public void resetToDefaults()
        {
            AutoArray<Str> sequences = myMeshAnimator.getSequences();
            for(int i=0; i < sequences.size(); i++)
            {
                MeshAnimator.setFPSToRegistry(myMeshAnimator.getName().String, sequences[i].String, 30);
            }
            
            MeshAnimator.removeObjectCategoryFromRegistry(myMeshAnimator.getName().String);
            MeshAnimator.saveRegistry();
        }
    }
}
