/*
 * Builds the globals panel of the editor's side window for the current selection and applies its
 * edits by reloading the level. With one selected entity, setupComponents titles the window with
 * the entity's serializer object type and shows a mesh animator panel and a transform panel. With
 * more than one selected, it shows the count and a multiple-selection panel. The apply, reset and
 * reset-to-defaults buttons call the matching panels, then save the level to a temporary file and
 * reload it in editor mode. The temp file is deleted once the level-loaded event arrives. The
 * three panels are created once in onCreated, start hidden, and are shown as setupComponents adds
 * them to myPropertyList.
 */
using ni.control.data;
using ni.ee.components;
using ni.game.based;
using ni.game.based.ui;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor
{
	public class LevelEditorGlobalsWindow : LevelEditorPropertiesWindow
	{
		private NIButton myApplyButton;

		private NIButton myResetButton;

		private NIButton myResetToDefaultsButton;

		private Str myCurrentObjectType;

		private MeshAnimatorGlobalPropertiesPanel myMeshAnimatorPanel;

		private TransformGlobalPropertiesPanel myTransformGlobalPropertiesPanel;

		private MultipleSelectedObjectsGlobalPanel myMultipleSelectedObjectsGlobalPanel;

		protected override void onCreated()
		{
			base.onCreated();

			myApplyButton = getChildByName<NIButton>("ApplyButton");
			myApplyButton.addListener(delegate
			{
				// A single selected entity takes priority; the multi-selection branch runs only
				// when getSelectedEntity returns null.
				if (CheatManager.getEditor().getSelectedEntity() != null)
				{
					if (myMeshAnimatorPanel != null)
					{
						myMeshAnimatorPanel.apply();
					}
					if (myTransformGlobalPropertiesPanel != null)
					{
						myTransformGlobalPropertiesPanel.apply();
					}
					// Changes are committed by saving and reloading the whole level rather than by
					// updating entities in place.
					saveLevelToTempFileAndLoad();
				}
				else if (CheatManager.getEditor().getSelectedEntitiesCount() > 1)
                {
					if (myMultipleSelectedObjectsGlobalPanel != null)
					{
						myMultipleSelectedObjectsGlobalPanel.apply();
					}
					saveLevelToTempFileAndLoad();
				}
			});

			myResetToDefaultsButton = getChildByName<NIButton>("ResetToDefaultsButton");
			myResetToDefaultsButton.addListener(delegate
			{
				if (CheatManager.getEditor().getSelectedEntity() != null)
				{
					if (myMeshAnimatorPanel != null)
					{
						myMeshAnimatorPanel.resetToDefaults();
					}
					if (myTransformGlobalPropertiesPanel != null)
					{
						myTransformGlobalPropertiesPanel.resetToDefaults();
					}
					saveLevelToTempFileAndLoad();
				}
				else if (CheatManager.getEditor().getSelectedEntitiesCount() > 1)
				{
					if (myMultipleSelectedObjectsGlobalPanel != null)
					{
						myMultipleSelectedObjectsGlobalPanel.resetToDefaults();
					}
				}
			});

			myResetButton = getChildByName<NIButton>("ResetButton");
			myResetButton.addListener(delegate
			{
				// Reset acts only on the transform panel, whatever the selection, and always
				// reloads.
				if (myTransformGlobalPropertiesPanel != null)
				{
					myTransformGlobalPropertiesPanel.resetData();
				}
				saveLevelToTempFileAndLoad();
			});

			// Panels are created hidden at the window origin; setupComponents positions and shows
			// them.
			myMeshAnimatorPanel = BaseObject.createObject<MeshAnimatorGlobalPropertiesPanel>();
			addChild(myMeshAnimatorPanel, default(Vector3));
			myMeshAnimatorPanel.setActive(false);

			myMultipleSelectedObjectsGlobalPanel = BaseObject.createObject<MultipleSelectedObjectsGlobalPanel>();
			addChild(myMultipleSelectedObjectsGlobalPanel, default(Vector3));
			myMultipleSelectedObjectsGlobalPanel.setActive(false);

			myTransformGlobalPropertiesPanel = BaseObject.createObject<TransformGlobalPropertiesPanel>();
			addChild(myTransformGlobalPropertiesPanel, default(Vector3));
			myTransformGlobalPropertiesPanel.setActive(false);
		}

        public void saveLevelToTempFileAndLoad()
        {
			CheatManager.getEditor().cheatSaveLevelToTempFile();

            CheatManager.getEditor().loadLevelFromTempFileAndEnterEditorMode();
			// holder is declared before registration so the handler can unregister itself. It runs
			// once, on the first LevelLoadedEvent received after registration, and then deletes
			// the temp file.
			IListenerHolder holder = null;
			holder = Core.eventRouter.registerListener<LevelLoadedEvent>(delegate (LevelLoadedEvent evn)
            {
				holder.unlisten();
				CheatManager.getEditor().cheatDeleteLevelTempFile();
			}, false);
        }

        public override void setupComponents()
		{
			// Layout starts near the top of the window, and each added panel moves the cursor down
			// by its height.
			myCurrentComponentY = 4.45f;

			// Removes whatever the previous selection added before panels are added again.
			clearProperties();

			myCurrentObjectType = Str.Empty;
			if (CheatManager.getEditor().getSelectedEntity() != null)
			{
				SerializerComponent serializerComponent = CheatManager.getEditor().getSelectedEntity().getComponent<SerializerComponent>(SerializerComponent.index);
				if (serializerComponent != null)
				{
					myCurrentObjectType = serializerComponent.mySerializer.getObjectType();
				}

				setupMeshAnimatorComponent();
				setupTransformDataComponent();
			}
            else if (CheatManager.getEditor().getSelectedEntitiesCount() > 1)
            {
				setTextAsIs("TitleText", "Selected: " + CheatManager.getEditor().getSelectedEntitiesCount());
				myMultipleSelectedObjectsGlobalPanel.initialize();
				// z steps by 0.01 for each panel already listed, e.g. -0.1 for the first and -0.09
				// for a second, so panels added later get distinct depths.
				myMultipleSelectedObjectsGlobalPanel.transform.localPosition = new Vector3(0, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
				myPropertyList.Add(myMultipleSelectedObjectsGlobalPanel);
				myMultipleSelectedObjectsGlobalPanel.setActive(true);
				myCurrentComponentY -= myMeshAnimatorPanel.getPanelHeight();
			}
		}

		protected override void setupMeshAnimatorComponent()
		{
			// The title is set even when the entity has no MeshAnimatorComponent.
			setTextAsIs("TitleText", myCurrentObjectType.String);

			MeshAnimatorComponent meshAnimatorComponent = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if (meshAnimatorComponent != null)
			{
				myMeshAnimatorPanel.initialize(meshAnimatorComponent);
				myMeshAnimatorPanel.transform.localPosition = new Vector3(0, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
				myPropertyList.Add(myMeshAnimatorPanel);
				myMeshAnimatorPanel.setActive(true);
				myCurrentComponentY -= myMeshAnimatorPanel.getPanelHeight();
			}
		}

		private void setupTransformDataComponent()
		{
			TransformDataComponent transformDataComponent = CheatManager.getEditor().getSelectedEntity().getComponent<TransformDataComponent>(TransformDataComponent.index);
			if (transformDataComponent != null)
			{
				myTransformGlobalPropertiesPanel.initialize(myCurrentObjectType, transformDataComponent);
				// The transform panel sits at a fixed y of 1.45 rather than at the layout cursor,
				// and the cursor is not moved.
				myTransformGlobalPropertiesPanel.transform.localPosition = new Vector3(0, 1.45f, -0.1f + myPropertyList.Count * 0.01f);
				myPropertyList.Add(myTransformGlobalPropertiesPanel);
				myTransformGlobalPropertiesPanel.setActive(true);
			}
			else
			{
				// Without a TransformDataComponent, the panel is taken out of the list and hidden.
				myPropertyList.Remove(myTransformGlobalPropertiesPanel);
				myTransformGlobalPropertiesPanel.setActive(false);
			}
		}
	}
}
