/*
 * Behaviour-tree leaf nodes that move worker units through a work cycle. They find and accept work
 * from UnitWorkQueue by the worker's role, test position, cancellation and the last task's result,
 * carry out the queued task over time, and send the unit to its base or park it there. Each node
 * reads or writes components on the entity and returns Success, Failure or Running. UnitWorkNode
 * keeps its timing in the blackboard stack entry and shares progress through the target's
 * blackboard. It steps through the finishing animation using the worker's workingProcess key, and
 * tracks its pooled progress bars in a static set that is emptied when the level ends.
 */
using System.Collections.Generic;

using ni.ai.b3;
using ni.algo.collection;
using ni.ee.components;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.units;
using ni.time;
using ni.@async;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

using ComponentAdd = ni.ee.ComponentOperation;

namespace ni.ee.ai {
    public class GetWork : Node {
        public GetWork() : base("GetWork") {
        }

        /// <summary>
        /// Refuses new work while the worker holds an uncancelled request whose action result is
        /// "bag". Otherwise it frees the worker from its role's queue, then tries to accept work,
        /// and succeeds only if acceptWork returns true.
        /// </summary>
        public override NodeResult doJob(Entity worker, Blackboard blackboard, NodeResult childResult) {
            UnitWorkComponent unitWorkComponent = worker.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
            if (unitWorkComponent.myWorkRequest != null && !unitWorkComponent.myIsCancelled &&
                unitWorkComponent.myWorkRequest.myQueueForWorkAction.myResult == "bag")
                // if already have a task in progress, do not acquire new work.
                return NodeResult.Failure;

            GameObjectDescriptorComponent descriptorComponent =
                worker.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            Str role = descriptorComponent.myGameObjectDescriptor.getRole();
            // The worker is freed first and then offered work, both under the same role read from
            // its descriptor.
            UnitWorkQueue.freeWorker(role, worker);
            return UnitWorkQueue.acceptWork(role, worker) ? NodeResult.Success : NodeResult.Failure;
        }
    }

    /// <summary>
    /// Succeeds when the path follower's isFollowing is false and fails while it is true; it never
    /// moves the unit itself.
    /// </summary>
    public class IfAtPlace : Node {
        public IfAtPlace() : base("IfAtPlace") {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard,
            NodeResult childResult = NodeResult.Running) {
            PathFollowerComponent pathFollowerComponent =
                entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
            return !pathFollowerComponent.isFollowing ? NodeResult.Success : NodeResult.Failure;
        }
    }

    /// <summary>
    /// Only checks the queue for the worker's role; unlike GetWork it neither frees nor accepts
    /// anything.
    /// </summary>
    public class IfThereIsWork : Node {
        public IfThereIsWork() : base("IfThereIsWork") {
        }

        public override NodeResult doJob(Entity worker, Blackboard blackboard, NodeResult childResult) {
            GameObjectDescriptorComponent descriptorComponent =
                worker.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            return UnitWorkQueue.isThereWork(descriptorComponent.myGameObjectDescriptor.getRole())
                ? NodeResult.Success
                : NodeResult.Failure;
        }
    }

    // when user cancels action (deselects action/units), we need to know if we can continue
    // with current task, or we need to return unit to base
    public class IfWorkCancelled : Node {
        public IfWorkCancelled() : base("IfWorkCancelled") {
        }

        public override NodeResult doJob(Entity worker, Blackboard blackboard, NodeResult childResult) {
            UnitWorkComponent unitWorkComponent = worker.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
            // Reads only the cancel flag, so it can succeed even when no work request is set.
            return unitWorkComponent.myIsCancelled ? NodeResult.Success : NodeResult.Failure;
        }
    }

    // This node checks whether task worker completed last time is one of expected results
    public class IsWorkResult : Node {
        private string myWorkResult;


        public IsWorkResult(string workResult) : base("IsWorkResult") {
            myWorkResult = workResult;
        }

        /// <summary>
        /// Fails when there is no current request; IsWorkResult("bag"), for example, succeeds only
        /// while the request's action result equals "bag".
        /// </summary>
        public override NodeResult doJob(Entity worker, Blackboard blackboard, NodeResult childResult) {
            UnitWorkComponent unitWorkComponent = worker.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
            return unitWorkComponent.myWorkRequest != null &&
                   unitWorkComponent.myWorkRequest.myQueueForWorkAction.myResult == myWorkResult
                ? NodeResult.Success
                : NodeResult.Failure;
        }
    }

    // This node just sends unit to base. If no base order, then character will stand always in the same
    // place until any new order. Start and new game load.
    // happened for example if there is no more guard targets, slaves converted into gold, etc
    public class ParkAtBaseNode : Node {
        public ParkAtBaseNode() : base("ParkAtBaseNode") {
        }

        public override NodeResult doJob(Entity worker, Blackboard blackboard, NodeResult childResult) {
            // Returns Success at once, so the tree moves on in the same tick it issues the park
            // order.
            UnitWorkQueue.parkWorkerAtBase(worker);
            return NodeResult.Success;
        }
    }

    // This node moves the unit to his base
    public class ReturnToBaseNode : Node {
        public ReturnToBaseNode() : base("ReturnToBaseNode") {
        }

        public override NodeResult doJob(Entity worker, Blackboard blackboard, NodeResult childResult) {
            UnitWorkComponent unitWorkComponent = worker.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
            // Targets the base entity and dot stored on the worker's base feature, with the dot
            // wrapped by Str.create. It returns Success without waiting for the unit to arrive.
            UnitsManager.sendCharacterToBase(worker, unitWorkComponent.myWorkerBaseFeature.myWorkerBaseEntity,
                Str.create(unitWorkComponent.myWorkerBaseFeature.myDot));
            return NodeResult.Success;
        }
    }

    public class SetFollowFlag : Node {
        private bool myIsFollowing;

        public SetFollowFlag(bool isFollowing) : base("SetFollowFlag") {
            myIsFollowing = isFollowing;
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard,
            NodeResult childResult = NodeResult.Running) {
            PathFollowerComponent pathFollowerComponent =
                entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
            // Sets the same flag that IfAtPlace reads; always succeeds.
            pathFollowerComponent.isFollowing = myIsFollowing;
            return NodeResult.Success;
        }
    }

    // Node do the work from the task queue, set on the worker component.
    // The stats, the duration, the progress bar, and return values depends on the queued task.
    public class UnitWorkNode : Node {
        public UnitWorkNode() : base("UnitWorkNode") {
        }

        //
        // Static.
        //

        private static UnitWorkNodeStatic myStatic = new UnitWorkNodeStatic();
        /// <summary>
        /// Every progress bar taken from the pool and not yet returned, so that clear can hand them
        /// all back when a level ends.
        /// </summary>
        private static HashSet<ProgressBarControl> activeProgressBars = new HashSet<ProgressBarControl>();

        /// <summary>
        /// Blackboard keys. The target's blackboard holds EntityUnderConstruction,
        /// lastWorkTotalTime, workPercentage, workProgressBar and acceptedForWork. The worker's
        /// holds workingProcess, originalWorkFPS and returnedToBase. workCompleted and
        /// returnedToBase are also looked up as feature names.
        /// </summary>
        private static readonly Str str_EntityUnderConstruction = Str.create("EntityUnderConstruction");
        private static readonly Str str_workingProcess = Str.create("workingProcess");
        private static readonly Str str_originalWorkFPS = Str.create("originalWorkFPS");
        private static readonly Str str_returnedToBase = Str.create("returnedToBase");
        private static readonly Str str_workProgressBar = Str.create("workProgressBar");
        private static readonly Str str_workPercentage = Str.create("workPercentage");
        private static readonly Str str_lastWorkTotalTime = Str.create("lastWorkTotalTime");
        private static readonly Str str_acceptedForWork = Str.create("acceptedForWork");
        private static readonly Str str_workCompleted = Str.create("workCompleted");

        /// <summary>
        /// The bar is tracked as soon as it is taken, so it is still returned on level end if the
        /// work never finishes.
        /// </summary>
        private ProgressBarControl getProgressBarControlFromPool() {
            ProgressBarControl pbc = ProgressBarControl.getFromPool("UnitWorkProgressBarControl");
            activeProgressBars.Add(pbc);
            return pbc;
        }

        /// <summary>
        /// Turns the worker toward the centre of the target's mesh bounds, shifted by the target's
        /// position. The centre is max − (max − min)/2: bounds from x −1 to 3 give 1, and a target
        /// at x 10 puts it at 11. A worker without an 8-way orientation component is left as it is.
        /// </summary>
        private void rotateWorkerToItem(Entity worker, Entity itemWorkOn) {
            MeshAnimatorComponent targetMeshAnimatorComponent =
                itemWorkOn.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            Bounds bounds = targetMeshAnimatorComponent.meshAnimator.recalculateBounds();
            float minX = bounds.min.x;
            float maxX = bounds.max.x;
            float minY = bounds.min.y;
            float maxY = bounds.max.y;
            TransformDataComponent targetPositionC =
                itemWorkOn.getComponent<TransformDataComponent>(TransformDataComponent.index);

            Vector2 itemCenter =
                new Vector2(maxX - (maxX - minX) / 2 + targetPositionC.x, maxY - (maxY - minY) / 2 + targetPositionC.y);
            TransformDataComponent unitWorkerTransformComponent =
                worker.getComponent<TransformDataComponent>(TransformDataComponent.index);
            Vector2 unitPositionVect = unitWorkerTransformComponent.positionAsVector2();
            Vector2 vectorFromUnitToTarget =
                new Vector2(itemCenter.x - unitPositionVect.x, itemCenter.y - unitPositionVect.y);

            Orientation8PositionsComponent unitWorkerOrientationComponent =
                worker.getComponent<Orientation8PositionsComponent>(Orientation8PositionsComponent.index);
            if (unitWorkerOrientationComponent != null) {
                unitWorkerOrientationComponent.setOrientation(vectorFromUnitToTarget);
            }
        }

        /// <summary>
        /// Runs each tick while the node is active. stackEntry.myFloat is zero on the first tick,
        /// which triggers setup, and after that holds the previous tick's time so each tick
        /// subtracts only the time since the last one. Progress is shared through the target's
        /// workPercentage: the main worker (myWorkers[0]) advances it and its progress bar, while
        /// other workers only read it. When time runs out, the main worker fires the completion
        /// features; the node then returns Running while workingProcess is "stopping" and Success
        /// once the stop callback sets "stopped".
        /// </summary>
        public override NodeResult doJob(Entity worker, Blackboard blackboard, NodeResult childResult) {
            // HELPERS
            UnitWorkComponent unitWorkComponent = worker.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
            Blackboard.StackEntry stackEntry = blackboard.getCurrentNode();
            BlackboardComponent wbbc = worker.getComponent<BlackboardComponent>(BlackboardComponent.index);

            // TASK + ENTITY
            AddEntityToQueueEvent currentWork = unitWorkComponent.myWorkRequest;
            Entity itemWorkOn = currentWork.myEntity;
            BlackboardComponent taskItemBBComponent =
                itemWorkOn.getComponent<BlackboardComponent>(BlackboardComponent.index);
            GameObjectDescriptorComponent taskItemDescriptorComponent =
                itemWorkOn.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            QueueForWorkAction activeAction = currentWork.myQueueForWorkAction;

            // Divides by 1000 and scales by the job speed coefficient: a work time of 4000 with
            // coefficient 1.5 gives 6, so a larger coefficient means longer work.
            float timeToFinish = activeAction.myWorkTime * unitWorkComponent.myJobSpeedCoeff.Invoke() / 1000;

            // Initialize Work or unit returning ritual
            if (NIMathUtils.zero(stackEntry.myFloat)) {
                QueueForWorkFeature qwf = currentWork.myQueueForWorkFeature;

                // Pre-work actions run only for the main worker, so they happen once per task even
                // with several workers.
                if (qwf != null && currentWork.myWorkers[0] == worker) {
                    // do pre actions
                    UnitWorkQueue.removeCheckMark(itemWorkOn);
                    qwf.doActionsBeforeWorkWorker(worker);
                    qwf.doActionsBeforeWorkTarget(itemWorkOn);
                }

                stackEntry.myFloat = TimeManager.getRealtimeSinceStartup(true);

                // Animations
                MeshAnimatorComponent workerAnimationComponent =
                    worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                workerAnimationComponent.meshAnimator.setSequence(activeAction.myActorSequence, false);

                // Slows down sequence if needed
                float originalWorkFPS = workerAnimationComponent.meshAnimator.getCurrentSequenceFPS();
                // Slows the animation by the same coefficient that lengthened the work: 30 FPS
                // with coefficient 1.5 becomes 20, with the cast to int dropping any fraction.
                workerAnimationComponent.meshAnimator.setCurrentSequenceFPS((int)(originalWorkFPS /
                                                                            unitWorkComponent.myJobSpeedCoeff
                                                                                .Invoke()));

                // Init variables
                taskItemBBComponent.myBlackboard[str_EntityUnderConstruction] = str_EntityUnderConstruction;
                // lastWorkTotalTime records the duration used at setup, so a later tick can tell
                // when the required time has changed.
                taskItemBBComponent.myBlackboard[str_lastWorkTotalTime] = timeToFinish;
                taskItemBBComponent.myBlackboard[str_workPercentage] = 0f;
                // Clears any "stopping" or "stopped" left from an earlier task, which would
                // otherwise make this task finish at once.
                wbbc.myBlackboard.Remove(str_workingProcess);
                // Saved so the stop callback can restore the unslowed frame rate.
                wbbc.myBlackboard[str_originalWorkFPS] = originalWorkFPS;

                // Only the main worker of a timed task whose feature shows a bar gets a progress
                // bar.
                if (timeToFinish > 0 && qwf.isProgressBarVisible() && currentWork.myWorkers[0] == worker) {
                    // Control pooling
                    ProgressBarControl pbc = getProgressBarControlFromPool();
                    pbc.setActive(true);
                    taskItemBBComponent.myBlackboard[str_workProgressBar] = pbc;

                    TransformDataComponent transformComponent =
                        worker.getComponent<TransformDataComponent>(TransformDataComponent.index);
                    // Places the bar 0.08 above the top of the worker's current frame, with x and
                    // y rounded to two digits, and its z set to the grid layer's z minus 90 minus
                    // the bar's zIndex.
                    float topYPosition =
                        workerAnimationComponent.meshAnimator.getFrameTopY(transformComponent) -
                        transformComponent.pivot.y +
                        .08f; // Currently using pivot hack for progress bar y pos

                    LevelObject lo = LevelObject.getLevelObject();
                    pbc.transform.position = new Vector3(transformComponent.x.roundXdigits(2),
                        topYPosition.roundXdigits(2),
                        lo.getGridLayer().transform.position.z -
                        90f -
                        pbc.zIndex);
                }

                // Play sound
                if (!string.IsNullOrEmpty(activeAction.mySoundPath)) {
                    // A sound that lasts for the whole action is started with a count of 0 and is
                    // stopped explicitly at the finish; otherwise mySoundCount is passed and
                    // nothing here stops it.
                    if (activeAction.mySoundDuringAction) {
                        PlaySoundAction.processAudioSource(worker, activeAction.mySoundPath, 0,
                            activeAction.mySoundDelayBetweenSounds, activeAction.mySoundLabel);
                    }
                    else {
                        PlaySoundAction.processAudioSource(worker, activeAction.mySoundPath, activeAction.mySoundCount,
                            activeAction.mySoundDelayBetweenSounds, activeAction.mySoundLabel);
                    }
                }

                rotateWorkerToItem(worker, itemWorkOn);
            }

            // Update time
            float timeNow = TimeManager.getRealtimeSinceStartup(true);
            float timeLeftToFinish = 0f;
            // Without a target blackboard, timeLeftToFinish stays 0 and the node goes straight to
            // finishing.
            if (taskItemBBComponent != null) {
                float lastWorkTotalTime = (float)taskItemBBComponent.myBlackboard[str_lastWorkTotalTime];
                // This is when we increment the work time on a task already in progress (units already assigned)
                if (timeToFinish > 0 && lastWorkTotalTime != timeToFinish && currentWork.myWorkers[0] == worker) {
                    taskItemBBComponent.myBlackboard[str_lastWorkTotalTime] = timeToFinish;
                    MeshAnimatorComponent animationComponent2 =
                        worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    float originalWorkFPS = animationComponent2.meshAnimator.getCurrentSequenceFPS();
                    animationComponent2.meshAnimator.setCurrentSequenceFPS((int)(originalWorkFPS * lastWorkTotalTime /
                                                                                timeToFinish));
                }
                float workPercentage = (float)taskItemBBComponent.myBlackboard[str_workPercentage];
                // Remaining time comes from the shared percentage minus this tick's elapsed time:
                // a total of 6, 50% done and 0.5 since the last tick leaves 6 × 0.5 − 0.5 = 2.5.
                timeLeftToFinish = timeToFinish * (1f - workPercentage) - (timeNow - stackEntry.myFloat);
            }

            // Storing this tick's time keeps the next subtraction a per-tick delta rather than the
            // time since setup.
            stackEntry.myFloat = timeNow;

            if (timeLeftToFinish > 0) {
                if (timeToFinish > 0 && currentWork.myWorkers[0] == worker) // If this is the MAIN worker
                {
                    // Turns the remainder back into a fraction, e.g. 2.5 of 6 left gives 1 − 2.5/6
                    // ≈ 0.583, which every worker on this target reads on its next tick.
                    float workPercentage = 1f - timeLeftToFinish / timeToFinish;
                    taskItemBBComponent.myBlackboard[str_workPercentage] = workPercentage;
                    ProgressBarControl pbc =
                        taskItemBBComponent.myBlackboard[str_workProgressBar] as ProgressBarControl;
                    if (pbc != null) {
                        pbc.setValue(workPercentage);
                    }
                }

                return NodeResult.Running;
            }

            // After this, it's when we're returning back to our base or cleaning up for task completed

            if ((string)wbbc.myBlackboard[str_workingProcess] == "stopping") return NodeResult.Running;
            if ((string)wbbc.myBlackboard[str_workingProcess] == "stopped")  return NodeResult.Success;
            // Completion runs only for the main worker, so completion features fire once per task.
            if (currentWork.myWorkers[0] == worker) // If this is the MAIN worker
            {
                if (taskItemBBComponent != null) {
                    taskItemBBComponent.myBlackboard.Remove(str_acceptedForWork);
                    // Returns the bar to the pool and removes it from the tracking set, so the
                    // level-end clear does not push it a second time.
                    if (timeToFinish > 0) {
                        ProgressBarControl pbc =
                            taskItemBBComponent.myBlackboard[str_workProgressBar] as ProgressBarControl;
                        if (pbc != null) {
                            activeProgressBars.Remove(pbc);
                            pbc.setActive(false);
                            ProgressBarControl.pushToPool(pbc);
                            taskItemBBComponent.myBlackboard.Remove(str_workProgressBar);
                        }
                    }
                }

                QueueForWorkFeature qwf = currentWork.myQueueForWorkFeature;
                // The queue feature's own completed feature takes precedence and the target's
                // "workCompleted" feature is the fallback. Its callback removes the
                // under-construction mark once the actions finish.
                FeatureBase workCompletedF = qwf.getWorkCompletedFeature();
                if (workCompletedF == null)
                    workCompletedF = taskItemDescriptorComponent.myGameObjectDescriptor.getFeature(str_workCompleted);
                if (workCompletedF != null) {
                    workCompletedF.doActions(itemWorkOn,
                        () => {
                            taskItemBBComponent.myBlackboard.Remove(str_EntityUnderConstruction);
                        });
                }

                FeatureBase returnedToBaseF = qwf.getReturnedToBaseFeature();
                if (returnedToBaseF == null)
                    returnedToBaseF =
                        taskItemDescriptorComponent.myGameObjectDescriptor.getFeature(
                            str_returnedToBase); // Optional features
                // Hands the chosen returned-to-base feature to the worker's blackboard; the task's
                // feature is preferred over the target's.
                if (returnedToBaseF != null) wbbc.myBlackboard.Add(str_returnedToBase, returnedToBaseF);
            }

            // Running back to our base/reset
            wbbc.myBlackboard[str_workingProcess] = "stopping";

            // Stop Audio
            if (activeAction.mySoundDuringAction) {
                // Only a sound that plays during the whole action is stopped; a counted sound is
                // not stopped here.
                PlaySoundAction.stopAudioSource(worker, activeAction.mySoundLabel);
            }

            // Animations
            MeshAnimatorComponent animationComponent =
                worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            // Until this callback runs, the "stopping" check keeps the node Running. The callback
            // restores the FPS saved at setup and removes the key so this happens once, then plays
            // the finish sequence and sets "stopped" so that the next tick returns Success.
            animationComponent.meshAnimator.stop(() => {
                MeshAnimatorComponent animationComponent2 =
                    worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (wbbc.myBlackboard.Contains(str_originalWorkFPS)) {
                    animationComponent2.meshAnimator.setCurrentSequenceFPS(
                        wbbc.myBlackboard[str_originalWorkFPS].asInt());
                    wbbc.myBlackboard.Remove(str_originalWorkFPS);
                }

                animationComponent.meshAnimator.setSequence(activeAction.myActorSequenceOnFinish, false);
                animationComponent.meshAnimator.play();
                wbbc.myBlackboard[str_workingProcess] = "stopped";
            });

            return NodeResult.Running;
        }

        // Static
        private class UnitWorkNodeStatic {
            /// <summary>
            /// Both listeners, a TriggerCompletedEvent whose action is "levelCompleted" and any
            /// LevelUnLoadedEvent, release every tracked progress bar.
            /// </summary>
            public UnitWorkNodeStatic() {
                Core.eventRouter.registerListener<TriggerCompletedEvent>((action) => {
                    switch (action.TRIGGER_ACTION) {
                        case "levelCompleted":
                            clear();
                            break;
                    }
                });

                Core.eventRouter.registerListener<LevelUnLoadedEvent>((action) => { clear(); });
            }

            /// <summary>
            /// Deactivates each tracked bar and pushes it back to the pool, then empties the set.
            /// Bars already returned on completion were removed from the set, so none is pushed
            /// twice.
            /// </summary>
            private void clear() {
                HashSet<ProgressBarControl>.Enumerator e = activeProgressBars.GetEnumerator();
                while (e.MoveNext()) {
                    e.Current.setActive(false);
                    ProgressBarControl.pushToPool(e.Current);
                }

                activeProgressBars.Clear();
            }
        }
    }
}
