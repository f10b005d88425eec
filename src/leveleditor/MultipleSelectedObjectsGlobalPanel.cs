/*
 * Assigns a shared category to the mesh animator object types of all selected entities. initialize
 * fills the category list and shows the common category when every selected object has the same
 * one, or blank text when they differ. It then wires a handler that writes the chosen category for
 * each selected object. apply saves the registry; resetToDefaults removes each selected object's
 * category and saves.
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

namespace ni.leveleditor
{
    public class MultipleSelectedObjectsGlobalPanel : EditorPropertiesPanel
    {
        private static readonly Str strEditorMeshAnimatorGlobalPropertiesPath = Str.create("Data/Windows/EditorMultipleSelectedObjectsGlobalPanel");
        private NIDropDownList myMoveToCategoryDropDownList;

        public MultipleSelectedObjectsGlobalPanel() : base()
        {
        }

        protected override void onCreated()
        {
            myComponentPanelName = "MultipleSelectedPanel";
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorMeshAnimatorGlobalPropertiesPath);
            addChild(myPanel);

            base.onCreated();

            myMoveToCategoryDropDownList = getChildByName<NIDropDownList>("MoveToCategoryDropDownList");
        }

        public void initialize()
        {
            if (checkIsFolded())
            {
                return;
            }

            myMoveToCategoryDropDownList.initialize(MeshAnimator.getCategories());

            // Needs at least one selected entity, each with a MeshAnimatorComponent, because the
            // first element and every component are dereferenced without checks.
            List<Entity> selectedEntities = CheatManager.getEditor().getSelectedEntities();

            bool allAreShared = true;

            string cat = MeshAnimator.getCategory(selectedEntities[0].getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator.getName());
            // Example: categories A, A, B stop at the third entity and blank the dropdown text,
            // while A, A, A select A. The first pass compares the first entity with itself.
            for (int i = 0; i < selectedEntities.Count; i++)
            {
                if (cat != MeshAnimator.getCategory(selectedEntities[i].getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator.getName()))
                {
                    allAreShared = false;
                    break;
                }
            }

            if (allAreShared)
            {
                myMoveToCategoryDropDownList.setSelectedItem(Str.create(cat));
            }
            else
            {
                myMoveToCategoryDropDownList.setDropdownText(string.Empty);
            }

            // The handler uses the list captured here; entities of the same object type write the
            // same registry key more than once.
            myMoveToCategoryDropDownList.setOnSelectItemDelegate(() =>
            {
                for (int i = 0; i < selectedEntities.Count; i++)
                {
                    MeshAnimator.setObjectCategoryToRegistry(selectedEntities[i].getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator.getName().String, myMoveToCategoryDropDownList.getSelectedItem().String);
                }
            });
        }

        public void apply()
        {
            MeshAnimator.saveRegistry();
        }

        /// <summary>
        /// Removes the category entry for each selected object's name, then saves once after the
        /// loop.
        /// </summary>
        public void resetToDefaults()
        {
          List<Entity> selectedEntities = CheatManager.getEditor().getSelectedEntities();
         for (int i = 0; i < selectedEntities.Count; i++)
            {
                MeshAnimator.removeObjectCategoryFromRegistry(selectedEntities[i].getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator.getName().String);
            }
            
            MeshAnimator.saveRegistry();
        }
    }
}
