/*
 * Shows a selection marker entity under game objects, grouped by a selector name.
 * addObjectSelector builds the marker, places it once on the level's grid layer, and starts a
 * recurring job. Each run of that job re-evaluates the object through checkPathAndAction and
 * switches the marker's animation sequence. removeObjectSelector cancels that job and removes the
 * marker. Two static maps, keyed by selector name and then by entity, hold the markers and jobs;
 * each per-name map is created on first lookup, and both maps are emptied when a level unloads.
 */
using ni;
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.algo.collection;
using ni.utils.str;
using ni.utils;
using ni.@async;
using ni.events;
using ni.game.based;
using UnityEngine;
using ni.game.logic.workqueue;
using ni.plugin.serialization;
using ni.animation.mesh;
using ni.game.spots;
using ni.game.logic.actions;

namespace dracula.logic
{
    public static class ObjectSelector
    {
        /// <summary>
        /// Maps selector name to (object entity to marker entity). A non-null entry makes a second
        /// add for that entity a no-op, and removal writes null instead of deleting the key.
        /// </summary>
        private static HashMap<Str, HashMap<Entity, Entity>> selectsMap = new HashMap<Str, HashMap<Entity, Entity>>();
        /// <summary>
        /// Maps selector name to (object entity to recurring checker job), so removal can cancel
        /// the job that updates that object's marker.
        /// </summary>
        private static HashMap<Str, HashMap<Entity, FunctionJob>> selectCheckerMap = new HashMap<Str, HashMap<Entity, FunctionJob>>();

        private readonly static Str str_selectarea = Str.create("selectarea");
        private readonly static Str str_selectareaSmall = Str.create("selectareaSmall");
        public readonly static Str str_levelUpBoost = Str.create("levelUpBoost");
        
        /// <summary>
        /// Marker sequences: idle0 for a passable worker path whose feature can act, idle1 when it
        /// is passable but cannot act, and idle2 otherwise, with the big-marker exception handled
        /// in checkPathAndAction.
        /// </summary>
        public readonly static Str str_idle0 = Str.create("idle0");
        public readonly static Str str_idle1 = Str.create("idle1");
        public readonly static Str str_idle2 = Str.create("idle2");
        public readonly static Str str_queueForWork = Str.create("queueForWork");

        /// <summary>
        /// On level unload only the maps are emptied; each checker job stops itself once its
        /// marker's base object is no longer alive.
        /// </summary>
        static ObjectSelector()
        {
            Core.eventRouter.registerListener(new EventCallback<LevelUnLoadedEvent>((LevelUnLoadedEvent evt) =>
            {
                cleanUp();
            }), false);
        }

        public static void cleanUp()
        {
            selectsMap.Clear();
            selectCheckerMap.Clear();
        }

        /// <summary>
        /// A null lookup counts as a missing name, so any selector name works without prior
        /// registration.
        /// </summary>
        private static HashMap<Entity, Entity> getSelects(Str selectorName)
        {
            HashMap<Entity, Entity> selects = selectsMap[selectorName];
            if (selects == null)
            {
                selects = new HashMap<Entity, Entity>();
                selectsMap[selectorName] = selects;
            }
            return selects;
        }
        
        private static HashMap<Entity, FunctionJob> getSelectChecker(Str selectorName)
        {
            HashMap<Entity, FunctionJob> selectChecker = selectCheckerMap[selectorName];
            if (selectChecker == null)
            {
                selectChecker = new HashMap<Entity, FunctionJob>();
                selectCheckerMap[selectorName] = selectChecker;
            }
            return selectChecker;
        }

        /// <summary>
        /// Does nothing if this name already holds a marker for the entity, or if
        /// checkPathAndAction returns null (selector type "no" or no queueForWork feature); in both
        /// cases no job is started.
        /// </summary>
        public static void addObjectSelector(Str selectorName, Entity entity)
        {
            HashMap<Entity, Entity> selects = getSelects(selectorName);
            Entity selector = selects[entity];
            if (selector != null)
            {
                return;
            }
            
            // When a shadow animator is present, its bounds are measured below in place of the
            // object's own animator.
            MeshAnimatorComponent objMAComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator objMA = objMAComponent.meshAnimator;
            if (objMA.getShadow() != null)
            {
                objMA = objMA.getShadow();
            }

            bool isSmall;
            Str sequence = checkPathAndAction(entity, objMAComponent, out isSmall);
            if (sequence == null)
            {
                return;
            }

            // A small-selector dot gives the small marker; otherwise a big-selector dot gives the
            // large one. With neither dot, the descriptor's selector type decides, and anything
            // but "big" counts as small. A found dot also fixes the position below.
            Dot dot = null;
            Entity selectorEntity = null;
            dot = DotsComponent.getDotForEntity(entity, Dot.strSmallSelector);
            if (dot == null)
            {
                dot = DotsComponent.getDotForEntity(entity, Dot.strBigSelector);
                if (dot != null)
                {
                    selectorEntity = new MeshAnimatorSerializer(str_selectarea, sequence).createEntity();
                }
            }
            else
            {
                selectorEntity = new MeshAnimatorSerializer(str_selectareaSmall, sequence).createEntity();
            }
            if (dot == null)
            {
                if (isSmall)
                {
                    selectorEntity = new MeshAnimatorSerializer(str_selectareaSmall, sequence).createEntity();
                }
                else
                {
                    selectorEntity = new MeshAnimatorSerializer(str_selectarea, sequence).createEntity();
                }
            }
            
            // Stored before positioning, so any later add for this entity returns early.
            selects[entity] = selectorEntity;
            
            MeshAnimatorComponent selectorMAComponent = selectorEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator selectorMA = selectorMAComponent.meshAnimator;

            LevelObject levelObject = LevelObject.getLevelObject();
            DisplayObject gridLayer = levelObject.getGridLayer();
            // The marker is placed once by the code below; the checker job afterwards changes only
            // its sequence, never its position.
            gridLayer.addChild(selectorMA.getBaseObject(), new Vector3());

            TransformDataComponent selectorTransformDataComponent = selectorEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            TransformDataComponent transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);

            if (dot != null)
            {
                // With a dot, the marker sits at the dot's absolute position shifted back by the
                // object's pivot.
                Vector2 objPosition = (Vector2)DotsComponent.getDotAbsolutePositionForEntity(entity, dot, null, false);
                selectorTransformDataComponent.x = objPosition.x - transformDataComponent.pivot.x;
                selectorTransformDataComponent.y = objPosition.y - transformDataComponent.pivot.y;
            }
            else
            {
                Bounds objBounds = objMA.recalculateBounds();
                selectorTransformDataComponent.x = transformDataComponent.x - transformDataComponent.pivot.x;

                Bounds selectorBounds = selectorMA.recalculateBounds();
                // Example: bounds y from -1 to 2 at scale 1 give a height of 3, which is taller
                // than a marker 1 unit high. y then becomes objY - 1 + 0.4 + pivotY, near the
                // object's bottom. Bounds from 0 to 0.5 are shorter than the marker, so y becomes
                // objY + 0.5 - 0.25 + pivotY, the middle of the bounds.
                float objHeight = (objBounds.max.y - objBounds.min.y) * transformDataComponent.getScaleY();
                float selectorHeight = selectorBounds.max.y - selectorBounds.min.y;
                if (objHeight > selectorHeight)
                {
                    selectorTransformDataComponent.y = transformDataComponent.y + objBounds.min.y + selectorHeight * 0.4f + transformDataComponent.pivot.y;
                }
                else
                {
                    selectorTransformDataComponent.y = transformDataComponent.y + objBounds.max.y - ((objBounds.max.y - objBounds.min.y)/2f) + transformDataComponent.pivot.y;
                }
            }
            // The marker is set 9 units further in z than the object and kept at scale 1, whatever
            // the object's scale.
            selectorTransformDataComponent.z = transformDataComponent.z + 9f;
            selectorTransformDataComponent.setScale(1f, 1f);

            TransformComponent selectorTransformComponent = selectorEntity.getComponent<TransformComponent>(TransformComponent.index);
            selectorTransformDataComponent._system_setUpdateTransform(selectorTransformComponent.myTransform);

            // job is declared first so the lambda captures the variable and can cancel itself; it
            // reads the handle when it runs, after queueJob has returned.
            FunctionJob job = null;
            // Recurring job with 100 as its first argument. A run stops the job when the marker's
            // base object is gone or the object no longer qualifies. Otherwise it re-picks the
            // sequence, so the marker tracks changes in the path and feature state.
            job = Core.gameplayProcessor.queueJob(100, () =>
            {
                if (selectorMA == null || selectorMA.getBaseObject() == null || !selectorMA.getBaseObject().isAlive())
                {
                    Core.gameplayProcessor.cancelJob(job);
                    return;
                }

                bool small;
                Str seq = checkPathAndAction(entity, objMAComponent, out small);
                if (seq == null)
                {
                    Core.gameplayProcessor.cancelJob(job);
                    return;
                }
                
                selectorMA.setSequence(seq, false);
            }
            , "selectChecker", true, 0);
            getSelectChecker(selectorName)[entity] = job;
        }
        
        /// <summary>
        /// For an entity with no marker or job under this name, nothing changes apart from the
        /// per-name maps being created.
        /// </summary>
        public static void removeObjectSelector(Str selectorName, Entity entity)
        {
            HashMap<Entity, FunctionJob> selectChecker = getSelectChecker(selectorName);
            FunctionJob selectCheckerJob = selectChecker[entity];
            if (selectCheckerJob != null)
            {
                Core.gameplayProcessor.cancelJob(selectCheckerJob);
                selectChecker[entity] = null;
            }
            
            HashMap<Entity, Entity> selects = getSelects(selectorName);
            Entity selector = selects[entity];
            if (selector != null)
            {
                selects[entity] = null;
                
                // The marker's unload policies, if it has any, are applied before the entity
                // engine removes it.
                LevelUnloadedPoliciesComponent levelUnloadedPolicies = selector.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
                if (levelUnloadedPolicies != null) {
                    levelUnloadedPolicies.apply(selector);
                }
                Core.entityEngine.removeEntity(selector);
            }
        }

        /// <summary>
        /// Returns the marker sequence, or null when the entity should have no marker. isSmall is
        /// set before any early return, and only the selector type "big" makes it false.
        /// </summary>
        private static Str checkPathAndAction(Entity entity, MeshAnimatorComponent objMA, out bool isSmall)
        {
            GameObjectDescriptorComponent gameObjectDescriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            isSmall = gameObjectDescriptorComponent.myGameObjectDescriptor.getSelectorType() != "big";
            
            if (gameObjectDescriptorComponent.myGameObjectDescriptor.getSelectorType() == "no")
            {
                return null;
            }

            ni.game.logic.features.FeatureBase workerFeature = gameObjectDescriptorComponent.myGameObjectDescriptor.getFeature(str_queueForWork);
            if (workerFeature == null)
            {
                return null;
            }
            // A queueForWork feature without that action still gets a marker, shown as idle2.
            QueueForWorkAction queueForWorkAction = workerFeature.getActionByType(str_queueForWork) as QueueForWorkAction;
            if (queueForWorkAction == null)
            {
                return str_idle2;
            }
            
            ni.game.logic.features.WorkerBaseFeature workerBaseFeature;
            // findPathTo also outputs the worker feature; a passable path counts only when that
            // output is non-null.
            System.Collections.Generic.List<ni.algo.graph.Node<ni.game.spots.SpotNode>> path = ni.game.logic.features.WorkerBaseFeature.findPathTo(entity, out workerBaseFeature, queueForWorkAction.myActor);

            Str sequence;
            if (path != null && ni.game.logic.features.WorkerBaseFeature.isPathPassable(path) && workerBaseFeature != null)
            {
                if (workerFeature.canDoActions())
                {
                    sequence = str_idle0;
                }
                else
                {
                    sequence = str_idle1;
                }
            }
            else
            {
                // No usable path: small markers show idle2. Big markers show idle1 unless the
                // object has the levelUpBoost label or its own animator is currently playing
                // idle0.
                sequence = str_idle2;
                if (!isSmall)
                {
                    LabelComponent labelComponent = entity.getComponent<LabelComponent>(LabelComponent.index);
                    if (labelComponent == null || labelComponent.myLabels.IndexOf(str_levelUpBoost) == -1)
                    {
                        if (objMA.meshAnimator.getCurrentSequenceName() != str_idle0)
                        {
                            sequence = str_idle1;
                        }
                    }
                }
            }
            return sequence;
        }
    }
}
