/*
 * Runs a placement editor for mesh-animator and spot objects and handles its input. On creation it
 * opens the editor main panel, asks for confirmation when that panel's exit button is pressed, and
 * listens for clicks and keys. A left click outside the main panel while a control is pressed
 * creates an entity of the main panel's selected type at the mouse's world position, and Escape or
 * either answer in the exit confirmation returns to the previous level or window.
 */
using System;
using System.Collections.Generic;
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor.meshanimator
{
    public class MeshAnimatorEditorWindowFabric : BaseObjectFabric<MeshAnimatorEditorWindow>
    {
        public MeshAnimatorEditorWindowFabric() : base(true, true)
        {

        }
    }
    public class MeshAnimatorEditorWindow : UIWindowBase
    {
        public static readonly Str strName = Str.create("MeshAnimatorEditorWindow");

        public LevelEditorMainPanel myMainPanel;
        
        protected override void onCreated()
        {
            base.onCreated();

            // The main panel is told about this window so the two can work together; its selected
            // object type drives addObject.
            myMainPanel = Core.windowManager.openWindow<LevelEditorMainPanel>(Str.create("Data/Windows/EditorMainPanel"), WindowType.SystemTopNoModal);
            myMainPanel.setMainWindow(this);
            
            if (myMainPanel.myExitButton != null)
            {
                myMainPanel.myExitButton.addListener((btn) =>
                {
                    ConfirmationWindowMesh confirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(Str.create("Data/Windows/ConfirmationBox0"), WindowType.System, Vector3.zero);
                    confirmationWindow.setFirstText("Сохранить объект?");
                    confirmationWindow.setActionButtonText("Да");
                    confirmationWindow.setCancelButtonText("Нет");
                    // Both the action and the close delegate call closeEditor, so every way of
                    // leaving the confirmation exits the editor.
                    confirmationWindow.setActionDelegate(() =>
                    {
                        closeEditor();
                    });
                    confirmationWindow.setClosedDelegate(() =>
                    {
                        closeEditor();
                    });
                });
            }
            
            listenEvents<MouseClickEvent>((evt) =>
            {
                if (evt.isLeftButtonClick)
                {
                    // Clicks over the main panel are treated as panel use and never place an
                    // object.
                    if (!myMainPanel.isMouseHovered())
                    {
                        if (Core.windowManager.isAnyControlPressed())
                        {
                            Str curSpot = myMainPanel.getSelectedObjectType();
                            addObject(curSpot);
                        }
                    }
                }
            });
            
            listenEvents<KeyDownEvent>((evt) =>
            {
                KeyCode k = evt.myKeyCode;
                switch (k)
                {
                    case KeyCode.Escape:
                        closeEditor();
                        break;
                    default:
                        break;
                }
            });
            
            addDestroyHandler(() =>
            {
            });
        }

        /// <summary>
        /// Creates the entity first, then converts the mouse point from screen to world space and
        /// writes it as the entity's position.
        /// </summary>
        public Entity addObject(Str type)
        {
            var entity = createEntityByType(type);
            
            var mousePos = Core.windowManager.getMousePoint();
            mousePos = Core.mainCamera.ScreenToWorldPoint(mousePos);
                       
            addObjectToGrid(entity, mousePos.x, mousePos.y);

            return entity;
        }
        
        /// <summary>
        /// Writes the world coordinates straight into the transform data; no snapping or rounding
        /// is applied.
        /// </summary>
        void addObjectToGrid(Entity entity, float x, float y)
        {
            var transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            transformDataComponent.x = x;
            transformDataComponent.y = y;
        }

        Entity createEntityByType(Str type)
        {
            List<Str> spotTypeNames = EELevelObject.getSpotTypeNames();
            // A type found among the spot type names is built by its index as a spot; any other
            // name is treated as a mesh-animator type.
            int indexInSpotTypeNames = spotTypeNames.IndexOf(type);
            Entity entity;
            if (indexInSpotTypeNames != -1)
            {
                 
                var serializer = new SpotSerializer(indexInSpotTypeNames);
                entity = serializer.createEntity();
            }
            else
            {
                var serializer = new MeshAnimatorSerializer(type);

                entity = serializer.createEntity();

                var serializerComp = entity.getComponent<SerializerComponent>(SerializerComponent.index);
                
                // New mesh-animator objects take their decor flag from the editor config, which
                // defaults to true when the key is absent.
                serializerComp.mySerializer.isDecor = LevelEditorConfig.getBool("DefaultDecor", true);

                var meshAnimatorComp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                var mesh = meshAnimatorComp.meshAnimator;
                // Starts the mesh on its default sequence and gives it a collider, so the new
                // object is visible and can be picked right away.
                mesh.setSequence(mesh.getDefaultSequence(), false);
                mesh.addCollider();
            }

            return entity;
        }

        void closeEditor()
        {
            // Clears editor mode before loading the previous state, so the loaded level or window
            // no longer runs in editor mode.
            Core.EDITOR_MODE = false;
            Core.levelManager.loadLevelOrWindow(Core.levelManager.getPreviousStatePath(), 0);
        }
    }
}
