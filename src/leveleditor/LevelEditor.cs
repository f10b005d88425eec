/*
 * Runs the in-game level editor. It tracks the selected entities and the selected dot, the
 * visibility and freezing of layers 0–9, and an undo/redo history of level snapshots. Input
 * arrives three ways: listeners registered in the constructor (clicks, rubber-band boxes, dot
 * picks), processShortcuts for key presses, and the callbacks setEdit_Mode attaches to each
 * entity's serializer. Selection changes go through selectEntity and unSelectEntity, and the
 * onSelectEntities and onUnSelectEntities hooks then rebuild or clear LevelEditorMainWindow's
 * additional panel based on the selection count. Most edits end in saveSnapshot, which writes the
 * level as JSON into a numbered folder. Undo and redo reload one of those files and re-enter
 * editor mode on LevelLoadedEvent, while cheatEditorMode enters or leaves editing according to
 * Core.EDITOR_MODE, which callers set first.
 */
using ni.ee;
using ni.algo.collection;
using ni.algo.types;
using ni.animation.mesh;
using ni.async;
using ni.camera;
using ni.ee.components;
using ni.events;
using ni.game.based;
using ni.game.spots;
using ni.io.file;
using ni.serialization;
using ni.ui;
using ni.ui.dragdrop;
using ni.utils.str;
using ni.time;
using System;
using System.Collections.Generic;
using System.IO;
using ni.manuscript;
using ni.utils.debug.gizmos;
using UnityEngine;

namespace ni.leveleditor
{
    /// <summary>
    /// The editor is a Destroyable, so the listener cleanup hooks added in the constructor are
    /// registered as handlers of this object, and cheatEditorMode calls destroy() when leaving
    /// editor mode.
    /// </summary>
    public class LevelEditor : Destroyable, CommonSerializer.IDotEditor
    {
        /// <summary>
        /// Assigned by cheatEditorMode when editor mode is entered. Most methods here call into it
        /// without a null check, so they assume editor mode is active.
        /// </summary>
        public LevelEditorMainWindow levelEditorMainWindow;
        /// <summary>
        /// Indexed by layer number. The constructor sets indices 0 through 9 to true.
        /// setLayerVisibility changes an entry, and isSelectableEntity reads it.
        /// </summary>
        private AutoArray<bool> layersVisibilityArray = new AutoArray<bool>(8);
        /// <summary>
        /// Indexed by layer number like the visibility array. A true entry means the layer's
        /// entities have their colliders removed and cannot be selected.
        /// </summary>
        private AutoArray<bool> layersFreezingArray = new AutoArray<bool>(8);
        /// <summary>
        /// The layer that new, filled and cloned entities go into. Shift+Equals and Shift+Minus
        /// keep it within 0..9, as do the digit keys.
        /// </summary>
        private int myCurrentLayer;
        /// <summary>
        /// Holds entities in the order they were selected. getSelectedEntity returns an entity only
        /// when this holds exactly one. Several loops walk it backwards because unSelectEntity
        /// removes from it.
        /// </summary>
        private List<Entity> mySelectedObjects = new List<Entity>();
        /// <summary>
        /// The dot picked through DotSelectedEvent. The Delete shortcut removes this dot from the
        /// single selected entity, and cheatEditorMode and clearSelectedDot reset it to null.
        /// </summary>
        public Dot mySelectedDot;
        /// <summary>
        /// Handle of the pending nearest-spot job, kept so a newer request can cancel the older one
        /// before it runs.
        /// </summary>
        private FunctionJob myShowNearestSpotForSelectedEntityJob;
        /// <summary>
        /// Set after the first Left Alt clone in a drag, so one drag clones at most once. The
        /// callback that ends the drag resets it.
        /// </summary>
        private bool myCloneDone;
        /// <summary>
        /// The last delta seen by the move callback after a clone. It lets the move callback turn
        /// each delta into a step relative to the previous one.
        /// </summary>
        private Vector3 myLastDelta = Vector3.zero;

        /// <summary>
        /// Array position equals layer number: Alpha3 is at index 3 and moves the selection to
        /// layer 3.
        /// </summary>
        private static KeyCode[] layersKeyCodes =
        {
            KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4,
            KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9
        };

        /// <summary>
        /// Static counter that names snapshot folders. It is never reset here, so ids keep rising
        /// across editor sessions within one run.
        /// </summary>
        private static int _idGenerator;
        /// <summary>
        /// Ids of saved snapshots, oldest first. The last entry is the state currently shown, which
        /// is why undo needs at least two entries.
        /// </summary>
        private static List<int> undoSnapshots = new List<int>();
        /// <summary>
        /// Ids removed by undo, waiting for redo. saveSnapshot clears this list, so any new edit
        /// drops the redo history.
        /// </summary>
        private static List<int> redoSnapshots = new List<int>();

        /// <summary>
        /// Marks layers 0–9 visible and unfrozen, then registers three listeners. Each listener is
        /// paired with a HookHandler that calls unlisten on it.
        /// </summary>
        public LevelEditor() : base(null)
        {
            for (int i = 0; i < 10; i++)
            {
                layersVisibilityArray[i] = true;
                layersFreezingArray[i] = false;
            }

            // Clicking empty space or pressing a non-left button clears the selection. Clicks on
            // entities are handled by the callbacks from setEdit_Mode.
            IListenerHolder mouseClickListener = Core.eventRouter.registerListener<MouseClickEvent>(
                (MouseClickEvent evt) =>
                {
                    if (!Core.EDITOR_MODE)
                    {
                        return;
                    }

                    // Если нужно что-то выбрать - не снимаем выделение
                    if (Core.windowManager.isAnyAltPressed() || Core.windowManager.isAnyControlPressed())
                    {
                        return;
                    }

                    // The selection is cleared if the raycast hit nothing, or if the click was not
                    // a left click even when it hit something.
                    if (Core.windowManager.isRaycastHitsEmpty() || !evt.isLeftButtonClick)
                    {
                        unSelectEntities();
                    }
                });
            addHandler(new HookHandler(() => mouseClickListener.unlisten()));

            // выделение объектов rubberBand
            IListenerHolder rubberBandListener = Core.eventRouter.registerListener<RubberBandSelectionEvent>(
                (RubberBandSelectionEvent evt) =>
                {
                    if (!Core.EDITOR_MODE)
                    {
                        return;
                    }

                    // A box with zero width and height is a plain click, so the mouse click
                    // listener handles it instead.
                    if (evt.bounds.size.x == 0.0f && evt.bounds.size.y == 0.0f)
                    {
                        return;
                    }

                    // если нажат Ctrl - не выделять
                    if (Core.windowManager.isAnyControlPressed())
                    {
                        return;
                    }

                    // если не нажат ни Shift
                    bool isShiftPressed = Core.windowManager.isAnyShiftPressed();
                    // Without Shift the box replaces the selection. With Shift it toggles each
                    // entity inside the box.
                    if (!isShiftPressed)
                    {
                        unSelectEntities();
                    }


                    // The selection is already cleared before this null check, so with no
                    // EELevelObject the box still deselects everything.
                    EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
                    if (levelObject == null)
                    {
                        return;
                    }

                    // The count is recorded before the box is applied. The individual select and
                    // unselect calls below suppress their notifications, and one notification is
                    // sent at the end, chosen by comparing the counts.
                    int oldCount = mySelectedObjects.Count;
                    for (int i = 0; i < 10; i++)
                    {
                        List<Entity> entities = levelObject.getEntities(i);
                        for (int j = 0; j < entities.Count; j++)
                        {
                            Entity entity = entities[j];
                            // The entity's world position is converted to viewport coordinates,
                            // which run 0..1 across the screen. The box bounds are compared in
                            // that space, so a centred entity maps to (0.5, 0.5).
                            TransformComponent tc = entity.getComponent<TransformComponent>(TransformComponent.index);
                            if (evt.bounds.Contains(Core.mainCamera.WorldToViewportPoint(tc.myTransform.position)))
                            {
                                if (isShiftPressed)
                                {
                                    if (mySelectedObjects.Contains(entity))
                                    {
                                        unSelectEntity(entity, false);
                                    }
                                    else
                                    {
                                        // selectEntity still checks isSelectableEntity, so
                                        // entities on hidden or frozen layers are skipped even
                                        // though every layer is scanned.
                                        selectEntity(entity, false, false);
                                    }
                                }
                                else if (!mySelectedObjects.Contains(entity))
                                {
                                    selectEntity(entity, false, false);
                                }
                            }
                        }
                    }

                    // Shrinking counts as an unselect and growing as a select. If Shift toggles as
                    // many entities off as on, the count is unchanged and neither hook runs.
                    if (oldCount > mySelectedObjects.Count)
                    {
                        onUnSelectEntities();
                    }
                    else if (oldCount < mySelectedObjects.Count)
                    {
                        onSelectEntities();
                    }
                });
            addHandler(new HookHandler(() => rubberBandListener.unlisten()));

            // выбор конкретного дота
            IListenerHolder clickOnDotListener = Core.eventRouter.registerListener<DotSelectedEvent>(
                (DotSelectedEvent evt) =>
                {
                    if (!Core.EDITOR_MODE)
                    {
                        return;
                    }

                    // The main window is reached through CheatManager.getEditor() here, not
                    // through this instance's field.
                    mySelectedDot = evt.dot;
                    CheatManager.getEditor().levelEditorMainWindow.setupAdditionalWindow();
                });
            addHandler(new HookHandler(() => clickOnDotListener.unlisten()));
        }

        //meta
        public void setSelectedEntitiesLayer(int layer)
        {
            foreach (Entity item in mySelectedObjects)
            {
                // Cast with as and used without a null check, so this needs a loaded
                // EELevelObject.
                EELevelObject so = LevelObject.getLevelObject() as EELevelObject;
                so.changeEntityLayer(layer, item);
                setEntityFreezing(item, getLayerFreezing(layer));
                setEntityVisibility(item, getLayerVisibility(layer));
                // The z-order is recomputed after each entity, so draw order is correct after
                // every layer change.
                so.updateZOrder();
            }
        }

        //freeze
        public bool getLayerFreezing(int layer)
        {
            return layersFreezingArray[layer];
        }

        public bool isCurrentLayerFrozen()
        {
            return getLayerFreezing(myCurrentLayer);
        }

        /// <summary>
        /// Records the flag and applies it to every entity already on the layer. If no
        /// EELevelObject is loaded, the flag itself is not stored either.
        /// </summary>
        public void setLayerFreezing(int layer, bool isFrozen)
        {
            EELevelObject so = LevelObject.getLevelObject() as EELevelObject;
            if (so == null)
            {
                return;
            }

            layersFreezingArray[layer] = isFrozen;
            List<Entity> entities = so.getEntities(layer);
            for (int j = 0; j < entities.Count; j++)
            {
                setEntityFreezing(entities[j], isFrozen);
            }
        }

        /// <summary>
        /// Freezing removes the collider and unfreezing restores it. Both the mesh animator and the
        /// spot are handled, so an entity with either one, or both, is covered.
        /// </summary>
        public void setEntityFreezing(Entity entity, bool isFrozen)
        {
            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (mac != null)
            {
                MeshAnimator ma = mac.meshAnimator;
                if (isFrozen)
                {
                    ma.removeCollider();
                }
                else
                {
                    ma.addCollider();
                }
            }

            SpotComponent sc = entity.getComponent<SpotComponent>(SpotComponent.index);
            if (sc != null)
            {
                Spot spot = sc.mySpot;
                if (isFrozen)
                {
                    spot.removeCollider();
                }
                else
                {
                    spot.addCollider();
                }
            }
        }

        /// <summary>
        /// Returns null both when nothing is selected and when more than one entity is selected.
        /// </summary>
        public Entity getSelectedEntity()
        {
            if (mySelectedObjects.Count == 1)
            {
                return mySelectedObjects[0];
            }

            return null;
        }

        /// <summary>
        /// Returns the live list, so a caller that changes it changes the editor's selection
        /// directly.
        /// </summary>
        public List<Entity> getSelectedEntities()
        {
            return mySelectedObjects;
        }

        public int getSelectedEntitiesCount()
        {
            return mySelectedObjects.Count;
        }

        //visibility
        public bool getLayerVisibility(int layer)
        {
            return layersVisibilityArray[layer];
        }

        public bool isCurrentLayerVisible()
        {
            return getLayerVisibility(myCurrentLayer);
        }

        /// <summary>
        /// Works like setLayerFreezing: it returns without storing the flag when no EELevelObject
        /// exists, and otherwise applies the flag to every entity on the layer.
        /// </summary>
        public void setLayerVisibility(int layer, bool isVisible)
        {
            EELevelObject so = LevelObject.getLevelObject() as EELevelObject;
            if (so == null)
            {
                return;
            }

            layersVisibilityArray[layer] = isVisible;
            List<Entity> entities = so.getEntities(layer);
            for (int j = 0; j < entities.Count; j++)
            {
                setEntityVisibility(entities[j], isVisible);
            }
        }

        /// <summary>
        /// Hides or shows the game object of the entity's mesh animator and of its spot. The entity
        /// stays in the level data and in the selection.
        /// </summary>
        public void setEntityVisibility(Entity entity, bool isVisible)
        {
            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (mac != null)
            {
                MeshAnimator ma = mac.meshAnimator;
                ma.getBaseObject().setActive(isVisible);
            }

            SpotComponent sc = entity.getComponent<SpotComponent>(SpotComponent.index);
            if (sc != null)
            {
                Spot spot = sc.mySpot;
                spot.getBaseObject().setActive(isVisible);
            }
        }

        /// <summary>
        /// Runs after the global shortcuts. Dot deletion, dot insertion and Alt+arrow cloning
        /// return early. Otherwise the checks run in order: digit layer moves, per-entity edits,
        /// current-layer stepping, then graph rebuilding.
        /// </summary>
        private void processShortcutsForSelectedObjects(KeyDownEvent evt)
        {
            // Skipped while a text field has input, so typing letters or digits does not trigger
            // edits.
            if (Core.TEXT_INPUT_MODE)
            {
                return;
            }

            Entity entity = CheatManager.getEditor().getSelectedEntity();

            // remove dot
            if (evt.myKeyCode == KeyCode.Delete) // delete
            {
                // Delete removes the selected dot from the single selected entity and returns, so
                // the entity itself stays. The graph rebuild at the end is skipped as well.
                if (entity != null && mySelectedDot != null)
                {
                    // The dot's spot is removed through the serializer before the dot leaves the
                    // DotsComponent list.
                    entity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer
                        .removeSpotForDot(mySelectedDot);
                    entity.getComponent<DotsComponent>(DotsComponent.index).myDots.removeByValue(mySelectedDot);
                    mySelectedDot = null;
                    levelEditorMainWindow.setupAdditionalWindow();
                    saveSnapshot();
                    return;
                }
            }

            // add new dot
            if (evt.myKeyCode == KeyCode.Insert || Core.windowManager.isAnyControlPressed() && evt.myKeyCode == KeyCode.I)
            {
                if (entity != null)
                {
                    DotsComponent dots = entity.getComponent<DotsComponent>(DotsComponent.index);
                    if (dots != null)
                    {
                        Dot newDot = new Dot();
                        // The new dot gets a unique id and, as its owner, the serializer's object
                        // type. addSpotForDot then creates its spot.
                        newDot.myId = DotsComponent.createUniqueDotId();
                        SerializerComponent sc = entity.getComponent<SerializerComponent>(SerializerComponent.index);
                        newDot.myOwner = sc.mySerializer.getObjectType();
                        dots.myDots.add(newDot);
                        sc.mySerializer.addSpotForDot(entity, newDot, this);
                        saveSnapshot();
                        return;
                    }
                }
            }

            // clone with offset
            if (mySelectedObjects.Count > 0 && Core.windowManager.isAnyAltPressed())
            {
                if (evt.myKeyCode == KeyCode.LeftArrow || evt.myKeyCode == KeyCode.RightArrow ||
                    evt.myKeyCode == KeyCode.UpArrow || evt.myKeyCode == KeyCode.DownArrow)
                {
                    switch (evt.myKeyCode)
                    {
                        case KeyCode.LeftArrow:
                        {
                            cloneSelectedEntities(new Vector2(-0.1f, 0.0f));
                            break;
                        }
                        case KeyCode.RightArrow:
                        {
                            cloneSelectedEntities(new Vector2(0.1f, 0.0f));
                            break;
                        }
                        case KeyCode.UpArrow:
                        {
                            cloneSelectedEntities(new Vector2(0.0f, 0.1f));
                            break;
                        }
                        case KeyCode.DownArrow:
                        {
                            cloneSelectedEntities(new Vector2(0.0f, -0.1f));
                            break;
                        }
                    }

                    saveSnapshot();
                    return;
                }
            }

            // change selected entities layer
            bool hasBeenModification = false;
            // A digit key switches the current layer and moves the whole selection onto it. Alpha0
            // through Alpha9 match layers 0–9.
            for (int i = 0; i < layersKeyCodes.Length; i++)
            {
                if (layersKeyCodes[i] == evt.myKeyCode)
                {
                    hasBeenModification = true;
                    setCurrentLayer(i);
                    setSelectedEntitiesLayer(i);
                }
            }

            if (hasBeenModification)
            {
                saveSnapshot();
            }

            // processing shortcut for selected objects
            for (int i = mySelectedObjects.Count - 1; i >= 0; i--)
            {
                Entity selectedEntity = mySelectedObjects[i];
                bool hasBeenModification1 = _processShortcutsForSelectedObjects(evt, selectedEntity);
                if (hasBeenModification1)
                {
                    break;
                }
            }

            // перемещаем на слой выше/ниже
            if (Core.windowManager.isAnyShiftPressed())
            {
                if (evt.myKeyCode == KeyCode.Equals)
                {
                    if (myCurrentLayer < 9)
                    {
                        setCurrentLayer(myCurrentLayer + 1);
                    }
                }
                else if (evt.myKeyCode == KeyCode.Minus) // -
                {
                    if (myCurrentLayer > 0)
                    {
                        setCurrentLayer(myCurrentLayer - 1);
                    }
                }
            }


            // построение графа достижимости
            if (evt.myKeyCode == KeyCode.Home || evt.myKeyCode == KeyCode.End ||
                evt.myKeyCode == KeyCode.Delete)
            {
                // The job is queued with a delay argument of 100 and the name "BuildGraphJob".
                Core.jobProcessor.queueJob(100, () =>
                {
                    EELevelObject elo = LevelObject.getLevelObject() as EELevelObject;
                    elo.buildGraph();
                }, "BuildGraphJob");
            }
        }

        public int getCurrentLayer()
        {
            return myCurrentLayer;
        }

        /// <summary>
        /// Pass updateWindow as false to change the layer without rebuilding the panel. Even when
        /// it is true, the panel is rebuilt only while the layers panel is the one shown.
        /// </summary>
        public void setCurrentLayer(int layer, bool updateWindow = true)
        {
            myCurrentLayer = layer;
            if (updateWindow && levelEditorMainWindow.getCurrentAdditionalWindowType() ==
                AdditionalWindowType.LAYERS)
            {
                levelEditorMainWindow.setupAdditionalWindow();
            }
        }

        /// <summary>
        /// Applies one key to one selected entity. Most branches save their own snapshot, so a key
        /// applied to several entities saves one snapshot per entity.
        /// </summary>
        private bool _processShortcutsForSelectedObjects(KeyDownEvent evt, Entity selectedEntity)
        {
            EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;

            switch (evt.myKeyCode)
            {
                case KeyCode.UpArrow:
                {
                    // Arrows nudge by 0.01 units, and moveObjectView multiplies by 10 when Shift
                    // is held, so Shift+Up moves 0.1.
                    moveObjectView(selectedEntity, Core.windowManager.isAnyShiftPressed(),
                        0.0f, 0.01f);
                    // обновляем последнее изменение
                    levelEditorMainWindow.updateTransformProperty();
                    break;
                }
                case KeyCode.DownArrow:
                {
                    moveObjectView(selectedEntity, Core.windowManager.isAnyShiftPressed(),
                        0.0f, -0.01f);
                    levelEditorMainWindow.updateTransformProperty();
                    break;
                }
                case KeyCode.LeftArrow:
                {
                    moveObjectView(selectedEntity, Core.windowManager.isAnyShiftPressed(),
                        -0.01f, 0.0f);
                    levelEditorMainWindow.updateTransformProperty();
                    break;
                }
                case KeyCode.RightArrow:
                {
                    moveObjectView(selectedEntity, Core.windowManager.isAnyShiftPressed(),
                        0.01f, 0.0f);
                    levelEditorMainWindow.updateTransformProperty();
                    break;
                }
                case KeyCode.Equals:
                {
                    // Alt+Equals moves the entity one layer up, no higher than 9, and applies the
                    // new layer's freeze and visibility. Equals with neither Alt nor Ctrl moves it
                    // up within its layer.
                    if (Core.windowManager.isAnyAltPressed())
                    {
                        int layer = selectedEntity.getComponent<LayerComponent>(LayerComponent.index).myLayer;
                        if (layer < 9)
                        {
                            levelObject.changeEntityLayer(layer + 1, selectedEntity);
                            setEntityFreezing(selectedEntity, getLayerFreezing(layer + 1));
                            setEntityVisibility(selectedEntity, getLayerVisibility(layer + 1));
                            saveSnapshot();
                        }
                    }
                    else if (!Core.windowManager.isAnyControlPressed())
                    {
                        levelObject.moveEntityUpOnLayer(selectedEntity);
                        saveSnapshot();
                    }

                    // Runs in every Equals case, including Ctrl+Equals, where nothing else
                    // changes.
                    levelObject.updateZOrder();
                    break;
                }
                case KeyCode.Minus:// -
                {
                    // Mirror of the Equals branch: Alt moves the entity down one layer, no lower
                    // than 0, and a plain Minus moves it down within its layer.
                    if (Core.windowManager.isAnyAltPressed())
                    {
                        int layer = selectedEntity.getComponent<LayerComponent>(LayerComponent.index).myLayer;
                        if (layer > 0)
                        {
                            levelObject.changeEntityLayer(layer - 1, selectedEntity);
                            setEntityFreezing(selectedEntity, getLayerFreezing(layer - 1));
                            setEntityVisibility(selectedEntity,
                                getLayerVisibility(layer - 1));
                            saveSnapshot();
                        }
                    }
                    else if (!Core.windowManager.isAnyControlPressed())
                    {
                        levelObject.moveEntityDownOnLayer(selectedEntity);
                        saveSnapshot();
                    }

                    levelObject.updateZOrder();
                    break;
                }
                case KeyCode.Delete:
                {
                    // Notifies only when this is the last selected entity. With three selected,
                    // the backward loop sees counts 3, 2 and 1, so only the third deletion fires
                    // onUnSelectEntities.
                    unSelectEntity(selectedEntity, mySelectedObjects.Count == 1);
                    // The entity is removed from the level, its game object destroyed, the z-order
                    // refreshed and the entity removed from the entity engine, so nothing keeps
                    // drawing it or holding it.
                    levelObject.removeEntity(selectedEntity);
                    TransformComponent tc = selectedEntity.getComponent<TransformComponent>(TransformComponent.index);
                    BaseObject.destroy(tc.myTransform.gameObject);
                    levelObject.updateZOrder();
                    Core.entityEngine.removeEntity(selectedEntity);
                    saveSnapshot();
                    break;
                }
                case KeyCode.Home: // flip x
                {
                    // Flipping toggles the animator's flip, as the transform panel's flip buttons
                    // do, and rebuilds the dot markers, which follow the flip. A spot has no flip.
                    MeshAnimatorComponent mac =
                        selectedEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    if (mac != null)
                    {
                        mac.meshAnimator.setFlipped(!mac.meshAnimator.isFlippedX(), mac.meshAnimator.isFlippedY());
                        selectedEntity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer._editor_recreate_dots(this);
                    }
                    saveSnapshot();
                    break;
                }
                case KeyCode.End: // flip y
                {
                    MeshAnimatorComponent mac =
                        selectedEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    if (mac != null)
                    {
                        mac.meshAnimator.setFlipped(mac.meshAnimator.isFlippedX(), !mac.meshAnimator.isFlippedY());
                        selectedEntity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer._editor_recreate_dots(this);
                    }
                    saveSnapshot();
                    break;
                }
                // Calls tiling(150, 180) on the mesh animator, which is cast to MeshAnimatorImpl.
                // The branch assumes the entity has a MeshAnimatorComponent.
                case KeyCode.H: // tiling
                {
                    MeshAnimatorComponent mac =
                        selectedEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    (mac.meshAnimator as MeshAnimatorImpl).tiling(150, 180);
                    saveSnapshot();
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the entity by changing its TransformDataComponent, not the Unity transform, and
        /// saves a snapshot after every move.
        /// </summary>
        private void moveObjectView(Entity selectedEntity, bool shift, float x, float y)
        {
            if (shift)
            {
                x *= 10.0f;
                y *= 10.0f;
            }

            TransformDataComponent tdc =
                selectedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            tdc.x += x;
            tdc.y += y;
            saveSnapshot();
        }

        /// <summary>
        /// Handles editor-wide shortcuts first, then always passes the same key to
        /// processShortcutsForSelectedObjects. One key can therefore act in both places, as Ctrl+Z
        /// followed by arrow handling does.
        /// </summary>
        public void processShortcuts(KeyDownEvent evt)
        {
            switch (evt.myKeyCode)
            {
                case KeyCode.S:
                {
                    if (Core.windowManager.isAnyControlPressed())
                    {
                        cheatSaveLevel();
                    }

                    break;
                }
                case KeyCode.F: //Fill with objects
                {
                    if (Core.windowManager.isAnyControlPressed())
                    {
                        fillWithObjects(levelEditorMainWindow.getSelectedObjectType());
                        saveSnapshot();
                    }

                    break;
                }
                case KeyCode.A: // select all
                {
                    if (Core.windowManager.isAnyControlPressed())
                    {
                        // This flag is passed as selectEntities' forcedSelect argument.
                        // Ctrl+Shift+A therefore also selects entities on hidden or frozen layers,
                        // while plain Ctrl+A skips them.
                        bool addToSelection = false;
                        if (Core.windowManager.isAnyShiftPressed())
                        {
                            addToSelection = true;
                        }

                        unSelectEntities();
                        EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
                        for (int i = 0; i < 10; i++)
                        {
                            List<Entity> entities = levelObject.getEntities(i);
                            // selectEntities runs with its default notification for each of the 10
                            // layers, so onSelectEntities fires ten times.
                            selectEntities(entities, addToSelection);
                        }
                    }

                    break;
                }
                case KeyCode.Z: // undo/redo
                {
                    if (Core.windowManager.isAnyControlPressed())
                    {
                        // The selection is cleared before the level is reloaded, because the
                        // reload replaces every entity.
                        unSelectEntities();
                        if (Core.windowManager.isAnyShiftPressed())
                        {
                            redoSnapshot();
                        }
                        else
                        {
                            undoSnapshot();
                        }
                    }

                    break;
                }
                case KeyCode.O: // layers edit
                {
                    // Alt+O sorts the current layer with YOrderComparer while the layers panel is
                    // open. The check allows layers 0–8.
                    if (Core.windowManager.isAnyAltPressed() &&
                        levelEditorMainWindow.getCurrentAdditionalWindowType() ==
                        AdditionalWindowType.LAYERS)
                    {
                        EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
                        int layer = getCurrentLayer();
                        if (layer < 9)
                        {
                            System.Collections.Generic.List<Entity> entities = levelObject.getEntities(layer);
                            entities.Sort(new YOrderComparer<Entity>());
                            levelObject.updateZOrder(layer);
                            saveSnapshot();
                        }
                    }
                    else if (Core.windowManager.isAnyControlPressed() &&
                             levelEditorMainWindow.getCurrentAdditionalWindowType() ==
                             AdditionalWindowType.LAYERS)
                    {
                        EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
                        for (int i = 0; i < 10; i++)
                        {
                            List<Entity> entities = levelObject.getEntities(i);
                            entities.Sort(new YOrderComparer<Entity>());
                        }

                        saveSnapshot();
                        levelObject.updateZOrder();
                    }


                    break;
                }
                // Ctrl+keypad plus swaps the current layer's contents with the layer above and
                // follows it. For example, layer 4 swaps with 5 and the current layer becomes 5.
                case KeyCode.KeypadPlus: // layers edit
                {
                    if (Core.windowManager.isAnyControlPressed() &&
                        levelEditorMainWindow.getCurrentAdditionalWindowType() ==
                        AdditionalWindowType.LAYERS)
                    {
                        EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
                        int layer = getCurrentLayer();
                        if (layer < 9)
                        {
                            levelObject.swapLayers(layer, layer + 1);
                            levelObject.updateZOrder();
                            setCurrentLayer(layer + 1);
                            saveSnapshot();
                        }
                    }

                    break;
                }
                case KeyCode.KeypadMinus: // layers edit
                {
                    if (Core.windowManager.isAnyControlPressed() &&
                        levelEditorMainWindow.getCurrentAdditionalWindowType() ==
                        AdditionalWindowType.LAYERS)
                    {
                        EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
                        int layer = getCurrentLayer();
                        // Mirror of keypad plus: it swaps with the layer below and follows it, as
                        // long as the current layer is above 0.
                        if (layer > 0)
                        {
                            levelObject.swapLayers(layer, layer - 1);
                            levelObject.updateZOrder();
                            setCurrentLayer(layer - 1);
                            saveSnapshot();
                        }
                    }

                    break;
                }
            }

            processShortcutsForSelectedObjects(evt);
        }

        /// <summary>
        /// Fills the camera's area with copies of a mesh-animator object. Spot type names are
        /// rejected at the start. Cells are as wide and tall as the first copy's hover collider,
        /// and each cell is mirrored into all four quadrants around the origin.
        /// </summary>
        public void fillWithObjects(Str type)
        {
            List<Str> strings = EELevelObject.getSpotTypeNames();
            int index = strings.IndexOf(type);
            if (index != -1)
            {
                return;
            }

            Vector3 delta = new Vector3();
            // delta starts at zero and is set from the first entity before either loop adds it.
            // The right-top point is read again on every iteration.
            for (float y = 0.0f; y < CameraUtils.getRightTopPoint().y; y += delta.y)
            {
                for (float x = 0.0f; x < CameraUtils.getRightTopPoint().x; x += delta.x)
                {
                    Entity entity = createEntityByType(type);
                    if (delta == new Vector3())
                    {
                        MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                        MeshAnimator m = mac.meshAnimator;
                        delta = m.getBaseObject().getHoverCollider().bounds.size;
                    }

                    // Four copies per cell. With a 2×1 collider and a right-top of (4, 2), x takes
                    // 0 and 2 and y takes 0 and 1. That gives 4 cells and 16 entities, the first
                    // group at (±1, ±0.5).
                    addObjectToGrid(entity, x + delta.x / 2.0f, y + delta.y / 2.0f);
                    entity = createEntityByType(type);
                    addObjectToGrid(entity, x + delta.x / 2.0f, -y - delta.y / 2.0f);
                    entity = createEntityByType(type);
                    addObjectToGrid(entity, -x - delta.x / 2.0f, y + delta.y / 2.0f);
                    entity = createEntityByType(type);
                    addObjectToGrid(entity, -x - delta.x / 2.0f, -y - delta.y / 2.0f);
                }
            }
        }

        /// <summary>
        /// Adds the entity to the current layer, sets its position, attaches the editor callbacks
        /// and refreshes the z-order. Without an EELevelObject the entity is created but never
        /// added.
        /// </summary>
        private void addObjectToGrid(Entity entity, float x, float y)
        {
            EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
            if (levelObject == null)
            {
                return;
            }

            levelObject.addEntity(myCurrentLayer, entity);
            TransformDataComponent tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            tdc.x = x;
            tdc.y = y;
            setEdit_Mode(entity);
            levelObject.updateZOrder();
        }

        /// <summary>
        /// Creates the object at the mouse's world position, makes it the only selection and saves
        /// a snapshot.
        /// </summary>
        public Entity addObject(Str type)
        {
            Entity entity = createEntityByType(type);
            Vector3 point = Core.windowManager.getMousePoint();
            // ScreenToWorldPoint uses the mouse point's z component as the distance from the
            // camera.
            point = Core.mainCamera.ScreenToWorldPoint(point);
            addObjectToGrid(entity, point.x, point.y);
            reSelectEntity(entity);
            saveSnapshot();

            return entity;
        }

        /// <summary>
        /// A name found in the spot type list creates a spot, with the list index as the spot type.
        /// Any other name is treated as a mesh-animator object type.
        /// </summary>
        private Entity createEntityByType(Str type)
        {
            Entity entity;
            List<Str> strings = EELevelObject.getSpotTypeNames();
            int index = strings.IndexOf(type);
            if (index != -1)
            {
                entity = new SpotSerializer(index).createEntity();
            }
            else
            {
                entity = new MeshAnimatorSerializer(type).createEntity();
                SerializerComponent sc = entity.getComponent<SerializerComponent>(SerializerComponent.index);
                // New objects take the DefaultDecor setting from LevelEditorConfig, with true when
                // the setting is missing.
                sc.mySerializer.isDecor = LevelEditorConfig.getBool("DefaultDecor", true);
                MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                MeshAnimator m = mac.meshAnimator;
                // The default sequence is started and a collider added, so the object can be
                // clicked before edit mode is attached.
                m.setSequence(m.getDefaultSequence(), false);
                m.addCollider();
            }

            return entity;
        }

        /// <summary>
        /// Resets every spot's frame to its own type. This undoes the frame 3 marking set by
        /// showNearestSpot once the selection becomes empty.
        /// </summary>
        private void setOwnTypeToSpots()
        {
            EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
            if (levelObject != null)
            {
                AutoArray<Entity> spots = levelObject.getSpots();
                for (int i = 0; i < spots.size(); i++)
                {
                    SpotComponent spotComponent = spots[i].getComponent<SpotComponent>(SpotComponent.index);
                    spotComponent.mySpot.setFrame(spotComponent.mySpot.getType());
                }
            }
        }

        /// <summary>
        /// Cancels any pending request and queues a new one with delay 0. During a drag, many moves
        /// therefore lead to one lookup using the latest position.
        /// </summary>
        private void showNearestSpotForSelectedEntity()
        {
            if (myShowNearestSpotForSelectedEntityJob != null)
            {
                Core.jobProcessor.cancelJob(myShowNearestSpotForSelectedEntityJob);
            }

            myShowNearestSpotForSelectedEntityJob = Core.jobProcessor.queueJob(0, () =>
            {
                // The check runs when the job executes, not when it is queued, so a selection
                // change in between is taken into account.
                if (mySelectedObjects.Count == 1)
                {
                    SpotComponent spotComponent
                        = mySelectedObjects[0].getComponent<SpotComponent>(SpotComponent.index);
                    // Spots themselves get no nearest-spot marking.
                    if (spotComponent != null)
                    {
                        return;
                    }

                    // The search starts from the entity's pivot dot, not from its transform
                    // position.
                    Vector3 position =
                        DotsComponent.getDotAbsolutePositionForEntity(mySelectedObjects[0], Dot.strPivot);
                    showNearestSpot(position);
                }
            }, "ShowNearestSpotForSelectedEntityJob");
        }

        /// <summary>
        /// Marks the spot closest to the position with frame 3. The marking stays until
        /// setOwnTypeToSpots resets the spot frames.
        /// </summary>
        public void showNearestSpot(Vector3 position)
        {
            EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
            if (levelObject != null)
            {
                int index = levelObject.findNearestSpotIndex(position);
                if (index != -1)
                {
                    AutoArray<Entity> spots = levelObject.getSpots();
                    SpotComponent spotComponent = spots[index].getComponent<SpotComponent>(SpotComponent.index);
                    spotComponent.mySpot.setFrame(3);
                }
            }
        }

        /// <summary>
        /// Needs at least two entries, because the last entry is the state on screen. With [3, 4,
        /// 5], id 5 moves to redo, the list becomes [3, 4] and the file for 4 is loaded.
        /// </summary>
        private void undoSnapshot()
        {
            int lastItemId = undoSnapshots.Count - 1;
            if (lastItemId > 0)
            {
                // The current snapshot moves onto the redo list before it is removed. Redo later
                // takes the last element of that list.
                redoSnapshots.Add(undoSnapshots[lastItemId]);
                undoSnapshots.RemoveAt(lastItemId);

                // lastItemId still holds the old last index, so lastItemId - 1 is the new last
                // entry after RemoveAt.
                string path = Core.APPLICATION_SAVES_PATH + "/editor/tmpLvl/" + undoSnapshots[lastItemId - 1];
                path += "/level.txt";

                // Selection is dropped without notifying the window, since the loaded level
                // replaces all entities.
                unSelectEntities(false);
                Core.reloadAllConfigs();
                Core.EDITOR_MODE = true;
                Core.levelManager.loadLevelAsync(Str.create(path), 0, false, true);

                IListenerHolder holder = null;
                // The level number is read before the async load and put back when it finishes.
                // This keeps the numbered file that cheatSaveLevel writes the same after a
                // snapshot reload.
                int num = LevelObject.getLevelObject().getLevelNum();
                // One-shot listener: it removes itself on the first LevelLoadedEvent and then
                // rebuilds editor mode on the freshly loaded entities.
                holder = Core.eventRouter.registerListener<ni.game.based.LevelLoadedEvent>((ni.game.based.LevelLoadedEvent evn) =>
                {
                    holder.unlisten();
                    evn.levelObject.setLevelNum(num);
                    cheatEditorMode();
                });
            }
        }

        /// <summary>
        /// The loaded id goes back onto the undo list, so a later undo can step back past it. Redo
        /// does not call saveSnapshot, so the remaining redo entries are kept.
        /// </summary>
        private void redoSnapshot()
        {
            if (redoSnapshots.Count > 0)
            {
                // Redo takes the last id pushed by undo. After two undos from [3,4,5], redo loads
                // 4 before 5.
                int lastItemId = redoSnapshots[redoSnapshots.Count - 1];
                undoSnapshots.Add(lastItemId);
                redoSnapshots.RemoveAt(redoSnapshots.Count - 1);

                string path = Core.APPLICATION_SAVES_PATH + "/editor/tmpLvl/" + lastItemId;
                path += "/level.txt";

                unSelectEntities(false);
                Core.reloadAllConfigs();
                Core.EDITOR_MODE = true;
                Core.levelManager.loadLevelAsync(Str.create(path), 0, false, true);

                IListenerHolder holder = null;
                int num = LevelObject.getLevelObject().getLevelNum();
                holder = Core.eventRouter.registerListener<ni.game.based.LevelLoadedEvent>((ni.game.based.LevelLoadedEvent evn) =>
                {
                    holder.unlisten();
                    evn.levelObject.setLevelNum(num);
                    cheatEditorMode();
                });
            }
        }

        /// <summary>
        /// Clears redo first, then writes the whole level as JSON to
        /// &lt;saves&gt;/editor/tmpLvl/&lt;id&gt;/level.txt. Redo is cleared even when no
        /// EELevelObject exists and nothing is written.
        /// </summary>
        public void saveSnapshot()
        {
            redoSnapshots.Clear();

            EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
            if (levelObject != null)
            {
                string path = Core.APPLICATION_SAVES_PATH + "/editor/tmpLvl/" + _idGenerator;
                Directory.CreateDirectory(path);
                path += "/level.txt";

                TextFile file = new TextFile(path);
                JsonSerializer s = new JsonSerializer();
                levelObject.serialize(s);
                file.write(s.serialize());

                // The post-increment makes the stored id match the folder just written, then
                // advances the static counter. The counter and both lists are static; leaving the
                // editor clears the lists.
                undoSnapshots.Add(_idGenerator++);
            }
        }

        /// <summary>
        /// Gives the entity's serializer six callbacks for editor interaction: select, drag start,
        /// drag move, drag end, show info popup and hide info popup. All of them use the shared
        /// selection state, so any entity added to the level while editing must pass through here
        /// to respond to the mouse.
        /// </summary>
        private void setEdit_Mode(Entity entity)
        {
            SerializerComponent sc = entity.getComponent<SerializerComponent>(SerializerComponent.index);
            sc.mySerializer.editMode(() =>
            {
                // First callback: Shift toggles the entity in or out of the selection. Without
                // Shift, a selectable entity becomes the only selection.
                levelEditorMainWindow.hideObjectInfoPopup();
                if (levelEditorMainWindow != null)
                {
                    if (Core.windowManager.isAnyShiftPressed())
                    {
                        if (mySelectedObjects.IndexOf(entity) == -1)
                        {
                            selectEntity(entity, false);
                        }
                        else
                        {
                            unSelectEntity(entity);
                        }
                    }
                    else if (isSelectableEntity(entity))
                    {
                        unSelectEntities(false);
                        selectEntity(entity);
                        // With AutoSelectLayer on, which is the default, picking an entity makes
                        // its layer the current layer.
                        if (LevelEditorConfig.getBool("AutoSelectLayer", true))
                        {
                            LayerComponent lc = entity.getComponent<LayerComponent>(LayerComponent.index);
                            setCurrentLayer(lc.myLayer);
                        }
                    }
                }
            },
            () =>
            {
                // Second callback: an unselected entity is first added to the selection with
                // Shift, or made the only selection without it, so the drag always moves it.
                levelEditorMainWindow.hideObjectInfoPopup();
                if (mySelectedObjects.IndexOf(entity) == -1)
                {
                    if (Core.windowManager.isAnyShiftPressed())
                    {
                        selectEntity(entity);
                    }
                    else
                    {
                        reSelectEntity(entity);
                    }
                }

                // Holding Left Alt clones the selection once per drag. The clones replace the
                // selection, so the rest of the drag moves the clones and the originals stay where
                // they were.
                if (Core.windowManager.isKeyPressed(KeyCode.LeftAlt) && !myCloneDone)
                {
                    cloneSelectedEntities();
                    myLastDelta = Vector3.zero;
                    myCloneDone = true;
                }

                // Turns off the colliders of all unselected entities during the drag, so they do
                // not catch pointer hits meant for the dragged selection.
                EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
                if (levelObject != null)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        List<Entity> entities = levelObject.getEntities(i);
                        for (int j = 0; j < entities.Count; j++)
                        {
                            Entity other = entities[j];
                            if (!mySelectedObjects.Contains(other))
                            {
                                SerializerComponent ssc =
                                    other.getComponent<SerializerComponent>(SerializerComponent.index);
                                ssc.mySerializer._editor_enableCollider(false);
                            }
                        }
                    }
                }
            },
            (delta) =>
            {
                levelEditorMainWindow.hideObjectInfoPopup();
                // Third callback. After a clone, each delta is reduced by the previous one. Deltas
                // of (0.2, 0) and then (0.5, 0) move the clones by 0.2 and then by 0.3.
                if (myCloneDone)
                {
                    Vector3 temp = delta;
                    delta -= myLastDelta;
                    myLastDelta = temp;
                }

                // The same delta is added to every selected entity's TransformDataComponent, so
                // the group keeps its layout.
                for (int i = 0; i < mySelectedObjects.Count; i++)
                {
                    Entity selectedEntity = mySelectedObjects[i];
                    TransformDataComponent tdc =
                        selectedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                    tdc.x += delta.x;
                    tdc.y += delta.y;

                    // Обновляем панель информации о самом последнем изменении
                    levelEditorMainWindow.updateTransformProperty();
                }

                showNearestSpotForSelectedEntity();
            },
            () =>
            {
                levelEditorMainWindow.hideObjectInfoPopup();
                // Fourth callback: colliders are turned back on only for visible, unfrozen layers.
                // Frozen layers keep their colliders off, as setEntityFreezing requires.
                EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
                if (levelObject != null)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        if (getLayerVisibility(i) && !getLayerFreezing(i))
                        {
                            List<Entity> entities = levelObject.getEntities(i);
                            for (int j = 0; j < entities.Count; j++)
                            {
                                Entity other = entities[j];
                                SerializerComponent ssc =
                                    other.getComponent<SerializerComponent>(SerializerComponent.index);
                                ssc.mySerializer._editor_enableCollider(true);
                            }
                        }
                    }
                }

                // Clears the clone flag so the next drag can clone again, rebuilds the graph for
                // the new positions and records one snapshot for the whole drag.
                myCloneDone = false;
                levelObject.buildGraph();
                saveSnapshot();
            },
            () =>
            {
                // Fifth and sixth callbacks show and hide the info popup for this entity.
                levelEditorMainWindow.showObjectInfoPopup(entity);
            },
            () => { levelEditorMainWindow.hideObjectInfoPopup(); });
        }

        /// <summary>
        /// Clones each selected entity into the current layer, not the source entity's layer. Each
        /// clone sits at the source position plus the offset, and the offset defaults to zero for
        /// Alt-drag clones.
        /// </summary>
        private void cloneSelectedEntities(Vector2 positionOffset = default(Vector2))
        {
            // The selection is copied first because unSelectEntities empties mySelectedObjects
            // before the loop.
            List<Entity> selectedEntities = new List<Entity>(mySelectedObjects);
            unSelectEntities(false);
            EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
            if (levelObject != null)
            {
                for (int i = 0; i < selectedEntities.Count; i++)
                {
                    Entity clonedEntity = selectedEntities[i].getComponent<SerializerComponent>(SerializerComponent.index)
                        .mySerializer.cloneEntity();
                    clonedEntity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer
                        ._editor_enableCollider(true);
                    levelObject.addEntity(myCurrentLayer, clonedEntity);
                    TransformDataComponent tdc1 =
                        selectedEntities[i].getComponent<TransformDataComponent>(TransformDataComponent.index);
                    TransformDataComponent tdc2 =
                        clonedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                    tdc2.x = tdc1.x + positionOffset.x;
                    tdc2.y = tdc1.y + positionOffset.y;
                    // Each clone gets the editor callbacks and joins the selection silently. One
                    // onSelectEntities call and one snapshot follow the loop.
                    setEdit_Mode(clonedEntity);
                    levelObject.updateZOrder();
                    selectEntity(clonedEntity, false, false);
                }

                onSelectEntities();
                saveSnapshot();
            }
        }


        /// <summary>
        /// Tells the serializer to drop its selected state and removes the entity from the list. An
        /// entity not in the list is left unchanged there, but the serializer call and the
        /// notification still happen.
        /// </summary>
        public void unSelectEntity(Entity entity, bool callOnUnSelect = true)
        {
            SerializerComponent sc = entity.getComponent<SerializerComponent>(SerializerComponent.index);
            sc.mySerializer._editor_setSelected(false, this);
            mySelectedObjects.Remove(entity);
            if (callOnUnSelect)
            {
                onUnSelectEntities();
            }
        }

        /// <summary>
        /// Goes backwards because unSelectEntity removes items while the loop runs. The window is
        /// notified once at the end, not once per entity.
        /// </summary>
        public void unSelectEntities(bool callOnUnSelect = true)
        {
            for (int i = mySelectedObjects.Count - 1; i >= 0; i--)
            {
                Entity item = mySelectedObjects[i];
                unSelectEntity(item, false);
            }

            if (callOnUnSelect)
            {
                onUnSelectEntities();
            }
        }

        /// <summary>
        /// Deselects only entities whose LayerComponent is on the given layer and leaves the rest
        /// selected.
        /// </summary>
        public void unSelectEntities(int layer, bool callOnUnSelect = true)
        {
            for (int i = mySelectedObjects.Count - 1; i >= 0; i--)
            {
                if (mySelectedObjects[i].getComponent<LayerComponent>(LayerComponent.index).myLayer == layer)
                {
                    unSelectEntity(mySelectedObjects[i], false);
                }
            }

            if (callOnUnSelect)
            {
                onUnSelectEntities();
            }
        }

        /// <summary>
        /// Refreshes the panel according to the new count. With one entity left, its nearest spot
        /// is marked again. With none, spot frames are reset and the panel is cleared.
        /// </summary>
        public void onUnSelectEntities()
        {
            if (mySelectedObjects.Count == 1)
            {
                showNearestSpotForSelectedEntity();
                levelEditorMainWindow.setupAdditionalWindow();
            }
            else if (mySelectedObjects.Count > 1)
            {
                levelEditorMainWindow.setupAdditionalWindow();
            }
            else
            {
                setOwnTypeToSpots();
                levelEditorMainWindow.clearAdditionalWindow();
            }
        }

        /// <summary>
        /// Clears the selection silently so the window is notified only once, by selectEntity.
        /// </summary>
        public void reSelectEntity(Entity entity)
        {
            unSelectEntities(false);
            selectEntity(entity);
        }

        public void reSelectEntities(IEnumerable<Entity> entities)
        {
            unSelectEntities(false);
            selectEntities(entities);
        }

        /// <summary>
        /// forcedSelect bypasses the hidden and frozen layer check. There is no duplicate check, so
        /// callers test membership first. The notification fires even when the entity was not
        /// added.
        /// </summary>
        public void selectEntity(Entity entity, bool forcedSelect = false, bool callOnSelect = true)
        {
            if (forcedSelect || isSelectableEntity(entity))
            {
                mySelectedObjects.Add(entity);
                SerializerComponent sc = entity.getComponent<SerializerComponent>(SerializerComponent.index);
                sc.mySerializer._editor_setSelected(true, this);
            }

            if (callOnSelect)
            {
                onSelectEntities();
            }
        }

        /// <summary>
        /// Selects the entities without notifying and then calls onSelectEntities once for the
        /// batch.
        /// </summary>
        public void selectEntities(IEnumerable<Entity> entities, bool forcedSelect = false, bool callOnSelect = true)
        {
            foreach (Entity item in entities)
            {
                selectEntity(item, forcedSelect, false);
            }

            if (callOnSelect)
            {
                onSelectEntities();
            }
        }

        /// <summary>
        /// Same three count cases as onUnSelectEntities, so the panel matches the selection
        /// whichever way it changed.
        /// </summary>
        public void onSelectEntities()
        {
            if (mySelectedObjects.Count == 1)
            {
                showNearestSpotForSelectedEntity();
                levelEditorMainWindow.setupAdditionalWindow();
            }
            else if (mySelectedObjects.Count > 1)
            {
                levelEditorMainWindow.setupAdditionalWindow();
            }
            else
            {
                levelEditorMainWindow.clearAdditionalWindow();
                setOwnTypeToSpots();
            }
        }

        /// <summary>
        /// An entity is selectable only when its layer is both visible and not frozen.
        /// </summary>
        private bool isSelectableEntity(Entity entity)
        {
            LayerComponent lc = entity.getComponent<LayerComponent>(LayerComponent.index);
            return !getLayerFreezing(lc.myLayer) && getLayerVisibility(lc.myLayer);
        }

        /// <summary>
        /// Acts on the current Core.EDITOR_MODE: true enters editing and false leaves it, so
        /// callers set the flag before calling. Selection and selected dot are cleared in both
        /// cases.
        /// </summary>
        public void cheatEditorMode()
        {
            mySelectedObjects.Clear();
            mySelectedDot = null;
            Core.getBootManager().showUI(!Core.EDITOR_MODE);

            if (Core.EDITOR_MODE)
            {
                // Script execution is paused while editing, and the HUD window gets rubber-band
                // selection and a 4:3 work-screen component.
                ManuscriptEngine.allowExecution(false);
                levelEditorMainWindow = Core.windowManager.openWindow<LevelEditorMainWindow>(
                    LevelEditorMainWindow.strName, WindowType.HUD);
                levelEditorMainWindow.addComponent<RubberBand>();
                levelEditorMainWindow.addComponent<WorkScreen4x3>();

                EELevelObject lo = LevelObject.getLevelObject() as EELevelObject;
                if (lo != null)
                {
                    for (int layer = 0; layer < 10; layer++)
                    {
                        List<Entity> layerEntities = lo.getEntities(layer);
                        for (int i = 0; i < layerEntities.Count; i++)
                        {
                            Entity entity = layerEntities[i];
                            // Every existing entity on layers 0–9 gets the editor callbacks, so
                            // loaded or reloaded levels respond to the mouse.
                            setEdit_Mode(entity);
                        }
                    }

                    Core.jobProcessor.queueJob(0, () => { lo.buildGraph(); }, "buildGraph");
                }

                Core.cursorManager.resetCursor();
                TimeManager.setPause(false);
            }
            else
            {
                // Leaving clears the editor through CheatManager, closes the window, allows script
                // execution again and empties both snapshot lists before destroying this object,
                // which runs its handlers.
                CheatManager.clearLevelEditor();
                levelEditorMainWindow.destroy();
                Core.cursorManager.setCursor(0);
                ManuscriptEngine.allowExecution(true);
                undoSnapshots.Clear();
                redoSnapshots.Clear();

                destroy();
            }
        }

        /// <summary>
        /// Replays the current level with fresh configs and, once LevelLoadedEvent arrives, runs
        /// cheatEditorMode with EDITOR_MODE already true, entering editing on the new entities.
        /// </summary>
        public void reloadLevelAndEnterEditorMode()
        {
            unSelectEntities(false);
            Core.reloadAllConfigs();
            Core.EDITOR_MODE = true;
            Core.getBootManager().replayLevel();

            IListenerHolder holder = null;
            holder = Core.eventRouter.registerListener<ni.game.based.LevelLoadedEvent>((ni.game.based.LevelLoadedEvent evn) =>
            {
                holder.unlisten();
                cheatEditorMode();
            });
        }

        /// <summary>
        /// Does nothing unless a level is loaded. It then loads "Data/Levels/tempLevel" and
        /// re-enters editor mode on the first LevelLoadedEvent.
        /// </summary>
        public void loadLevelFromTempFileAndEnterEditorMode()
        {
            unSelectEntities(false);
            Core.reloadAllConfigs();
            LevelObject levelObj = LevelObject.getLevelObject();
            if (levelObj != null)
            {
                Core.EDITOR_MODE = true;
                Core.levelManager.loadLevelAsync(Str.create("Data/Levels/tempLevel"), 0, true);

                IListenerHolder holder = null;
                holder = Core.eventRouter.registerListener<ni.game.based.LevelLoadedEvent>((ni.game.based.LevelLoadedEvent evn) =>
                {
                    holder.unlisten();
                    cheatEditorMode();
                });
            }
        }

        /// <summary>
        /// Writes the level into the Resources levels folder. The file name is "level" plus the
        /// level number passed through intToStrWithLeadingZeros with width 3.
        /// </summary>
        public void cheatSaveLevel()
        {
            EELevelObject levelObj = LevelObject.getLevelObject() as EELevelObject;
            if (levelObj == null)
            {
                return;
            }

            levelObj.save("Assets/Resources/Common/Data/Levels/level" +
                          StringUtils.intToStrWithLeadingZeros(levelObj.getLevelNum(), 3) + ".txt");
        }

        /// <summary>
        /// Writes the current level to tempLevel.txt in the same folder, replacing any earlier temp
        /// save.
        /// </summary>
        public void cheatSaveLevelToTempFile()
        {
            EELevelObject levelObj = LevelObject.getLevelObject() as EELevelObject;
            if (levelObj == null)
            {
                return;
            }

            levelObj.save("Assets/Resources/Common/Data/Levels/tempLevel.txt");
        }

        /// <summary>
        /// Requires a loaded EELevelObject, although it only touches the file. It deletes the file
        /// only if it exists.
        /// </summary>
        public void cheatDeleteLevelTempFile()
        {
            EELevelObject levelObj = LevelObject.getLevelObject() as EELevelObject;
            if (levelObj == null)
            {
                return;
            }

            String filename = "Assets/Resources/Common/Data/Levels/tempLevel.txt";
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
        }

        public void clearSelectedDot()
        {
            mySelectedDot = null;
        }

        /// <summary>
        /// Clears the selection without updating the window, then turns EDITOR_MODE off so
        /// cheatEditorMode takes its exit path.
        /// </summary>
        public void closeEditor()
        {
            unSelectEntities(false);
            Core.EDITOR_MODE = false;
            cheatEditorMode();
        }
    }
}
