/*
 * Feature for objects that workers queue to work on: it loads three action lists, two optional
 * nested features and a progress bar flag from JSON, and the do* methods run one action list each
 * against a given entity. On bind, select-area entities with a "queueForWork" action get a
 * gameplay job that sets their idle sequence from whether a worker path to them exists and whether
 * work can start. The job is cancelled through an unbinder registered on the entity's descriptor
 * component.
 */
using ni.animation.mesh;
using ni.algo.collection;
using ni.algo.graph;
using ni.@async;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.logic.actions;
using UnityEngine;
using ni.utils.math;
using System.Collections.Generic;

#region

using GameObject = UnityEngine.GameObject;

#endregion

namespace ni.game.logic.features
{
    public class QueueForWorkFeature : FeatureBase
    {
        private static readonly utils.str.Str str_acceptedForWork = utils.str.Str.create("acceptedForWork");
        private static readonly utils.str.Str str_queueForWork = utils.str.Str.create("queueForWork");
        private static readonly utils.str.Str str_idle0 = utils.str.Str.create("idle0");
        private static readonly utils.str.Str str_idle2 = utils.str.Str.create("idle2");
        private static readonly utils.str.Str str_selectarea = utils.str.Str.create("selectarea");
        private static readonly utils.str.Str str_selectareaSmall = utils.str.Str.create("selectareaSmall");

        /// <summary>
        /// Actions run on the worker before work starts, by doActionsBeforeWorkWorker.
        /// </summary>
        private readonly AutoArray<ActionBase> myActionsBeforeWorkWorker = new AutoArray<ActionBase>(8);
        /// <summary>
        /// Actions run on the target before work starts, by doActionsBeforeWorkTarget.
        /// </summary>
        private readonly AutoArray<ActionBase> myActionsBeforeWorkTarget = new AutoArray<ActionBase>(8);
        /// <summary>
        /// Actions run when the entity cannot be queued for work, by
        /// doActionsWhenCannotQueueForFork.
        /// </summary>
        private readonly AutoArray<ActionBase> myCannotQueueActions = new AutoArray<ActionBase>(8);
        private FeatureBase myWorkCompletedFeature;
        private FeatureBase myReturnedToBaseFeature;
        bool myShowProgressBar;

        public override void loadFromJson(serialization.JsonSerializer json)
        {
            base.loadFromJson(json);

            serialization.JsonSerializer.Array jsonActionsBeforeWorkWorker = json.getArray("actionsBeforeWorkWorker");
            if (!(jsonActionsBeforeWorkWorker is null))
            {
                for (int i = 0; i < jsonActionsBeforeWorkWorker.size(); i++)
                {
                    serialization.JsonSerializer jsonAction = jsonActionsBeforeWorkWorker.getItem(i);
                    myActionsBeforeWorkWorker.add(ActionFabric.loadFromJson(jsonAction));
                }
            }

            jsonActionsBeforeWorkWorker = json.getArray("actionsBeforeWorkTarget");
            if (!(jsonActionsBeforeWorkWorker is null))
            {
                for (int i = 0; i < jsonActionsBeforeWorkWorker.size(); i++)
                {
                    serialization.JsonSerializer jsonAction = jsonActionsBeforeWorkWorker.getItem(i);
                    myActionsBeforeWorkTarget.add(ActionFabric.loadFromJson(jsonAction));
                }
            }

            jsonActionsBeforeWorkWorker = json.getArray("cannotQueueActions");
            if (!(jsonActionsBeforeWorkWorker is null))
            {
                for (int i = 0; i < jsonActionsBeforeWorkWorker.size(); i++)
                {
                    serialization.JsonSerializer jsonAction = jsonActionsBeforeWorkWorker.getItem(i);
                    myCannotQueueActions.add(ActionFabric.loadFromJson(jsonAction));
                }
            }

            // The JSON key is inverted: the bar is shown unless "hideProgressBar" is true.
            myShowProgressBar = json.getBool("hideProgressBar", false) == false;

            serialization.JsonSerializer jsonWorkCompleted = json.getObject("workCompleted");
            if (!(jsonWorkCompleted is null))
            {
                myWorkCompletedFeature = FeatureFabric.loadFromJson(jsonWorkCompleted);
            }
            
            serialization.JsonSerializer jsonReturnedCompleted = json.getObject("returnedToBase");
            if (!(jsonReturnedCompleted is null))
            {
                myReturnedToBaseFeature = FeatureFabric.loadFromJson(jsonReturnedCompleted);
            }
        }

        /** @return NULL if default */
        public FeatureBase getWorkCompletedFeature()
        {
            return myWorkCompletedFeature;
        }
        /// <summary>
        /// Optional feature loaded from "returnedToBase"; null when the JSON omits it.
        /// </summary>
        public FeatureBase getReturnedToBaseFeature()
        {
            return myReturnedToBaseFeature;
        }

        public bool isProgressBarVisible()
        {
            return myShowProgressBar;
        }

        /// <summary>
        /// Expects the entity to have a MeshAnimatorComponent. The job is only set up for
        /// "selectarea" and "selectareaSmall" meshes that carry a "queueForWork" action.
        /// </summary>
        public override void bind(Entity entity)
        {
            base.bind(entity);

            MeshAnimator entityMeshAnimator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
            QueueForWorkAction action = getActionByType(str_queueForWork) as QueueForWorkAction;
            if (entityMeshAnimator.getName() == str_selectarea ||
                entityMeshAnimator.getName() == str_selectareaSmall)
            {
                if (!(action is null))
                {
                    GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                    FunctionJob job = Core.gameplayProcessor.queueJob(100,
                        () =>
                        {
                            // Skips the update once the entity's base object is no longer alive.
                            if (!entityMeshAnimator.getBaseObject().isAlive())
                            {
                                return;
                            }

                            WorkerBaseFeature workerBaseFeature;
                            List<Node<game.spots.SpotNode>> workerOutPath = WorkerBaseFeature.findPathTo(entity, out workerBaseFeature, action.myActor); 

                            BlackboardComponent playerBlackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                            // Shows idle0 only when a passable path to a worker base exists and
                            // either this feature's actions can run or the blackboard has
                            // "acceptedForWork"; every other case shows idle2. Expects the entity
                            // to have a BlackboardComponent.
                            if (!(workerOutPath is null) && 
                                WorkerBaseFeature.isPathPassable(workerOutPath) &&
                                !(workerBaseFeature is null))
                            {
                                if (canDoActions() || playerBlackboardComponent.myBlackboard[str_acceptedForWork] != null)
                                {
                                    entityMeshAnimator.setSequence(str_idle0);
                                }
                                else
                                {
                                    entityMeshAnimator.setSequence(str_idle2);
                                }
                            }
                            else
                            {
                                entityMeshAnimator.setSequence(str_idle2);
                            }
                        }
                        , "updateSelectAreaSequence", true);
                    
                    // Ties the job's lifetime to this binding: when the descriptor component runs
                    // its unbinders, the job is cancelled.
                    component.addUnbinder(this, () =>
                        {
                            Core.gameplayProcessor.cancelJob(job);
                        }
                        );
                }
            }
        }
        
        public override void unbind(Entity entity)
        {
            base.unbind(entity);

            // nothing to do here
        }

        public void doActionsBeforeWorkWorker(Entity entity)
        {
            // Runs the whole list with an empty completion callback, so callers get no signal when
            // the actions finish.
            ActionBase.processAllActions(this, myActionsBeforeWorkWorker, entity, () => { });
        }
        
        public void doActionsBeforeWorkTarget(Entity entity)
        {
            ActionBase.processAllActions(this, myActionsBeforeWorkTarget, entity, () => { });
        }
        
        public void doActionsWhenCannotQueueForFork(Entity entity)
        {
            ActionBase.processAllActions(this, myCannotQueueActions, entity, () => { });
        }   
    }
}
