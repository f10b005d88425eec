/*
 * Keeps work queues and worker rosters for each role, for units that leave a base to work on level
 * items. A request arrives as an AddEntityToQueueEvent. Once a path from a worker base exists and
 * the cost can be paid, the request goes into the role's red-black tree, the cost is spent and an
 * arrow marker is spawned over the item. Idle workers call acceptWork to take the first request in
 * queue order, which moves them out of the at-base set. parkWorkerAtBase brings them back, credits
 * carried resources and destroys them if removals are pending. Cancelling refunds the cost, flags
 * assigned workers as cancelled and drops the marker; all of this state is static and is cleared
 * on level unload.
 */
using ni.ai.b3;
using ni.algo.collection;
using ni.algo.graph;
using ni.algo.tree;
using ni.animation.mesh;
using ni.ee;
using ni.ee.ai;
using ni.ee.components;
using ni.events;
using ni.game;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.spots;
using ni.game.units;
using ni.serialization;
using ni.tween;
using ni.tween.ease;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ni.game.logic.workqueue
{
    public static class UnitWorkQueue
    {
        public delegate void WorkerAcceptor();

        /// <summary>
        /// Orders queue entries by the AddEntityToQueueEvent's own CompareTo, so the tree's minimum
        /// node is the request that acceptWork serves first.
        /// </summary>
        class QueueEntryComparer : IComparer
        {
            public int Compare(object x1, object y1)
            {
                AddEntityToQueueEvent x = (AddEntityToQueueEvent)x1;
                AddEntityToQueueEvent y = (AddEntityToQueueEvent)y1;
                return x.CompareTo(y);
            }
        }

        /// <summary>
        /// Maps each queued or in-progress item to its arrow marker entity; the map's size is the
        /// marker count that throttles queuing in normal mode.
        /// </summary>
        private static HashMap<Entity, Entity> mapCheckMarks = new HashMap<Entity, Entity>();
        /// <summary>
        /// Maps each item to its pending request; while an entry is present, a repeated queue
        /// request for the item succeeds without queuing it twice.
        /// </summary>
        private static HashMap<Entity, AddEntityToQueueEvent> mapJobs = new HashMap<Entity, AddEntityToQueueEvent>();
        /// <summary>
        /// Worker base features for each role, in registration order; acceptWork and
        /// registerWorkersAmount only ever use the first one.
        /// </summary>
        private static HashMap<Str, List<WorkerBaseFeature>> myWorkerAcceptors = new HashMap<Str, List<WorkerBaseFeature>>();
        private static HashMap<Str, RedBlackTree> myWorkQueue = new HashMap<Str, RedBlackTree>();
        /// <summary>
        /// Count for each role of workers still to be destroyed; each worker that parks uses up one
        /// instead of rejoining the base.
        /// </summary>
        private static HashMap<Str, int> myWorkersRemove = new HashMap<Str, int>();
        /// <summary>
        /// Workers parked at base, per role; an entry is added by incWorker and removed by
        /// decWorker only while the worker carries the parked flag.
        /// </summary>
        private static HashMap<Str, HashSet<Entity>> myWorkers = new HashMap<Str, HashSet<Entity>>();
        /// <summary>
        /// Workers that left base through decWorker and have not parked since.
        /// </summary>
        private static HashMap<Str, HashSet<Entity>> myWorkersOutOfBase = new HashMap<Str, HashSet<Entity>>();
        /// <summary>
        /// Workers available to take jobs, kept by freeWorker and busyWorker; this set is separate
        /// from the at-base set.
        /// </summary>
        private static HashMap<Str, HashSet<Entity>> mFreeWorkers = new HashMap<Str, HashSet<Entity>>();
        private static readonly Str str_worker_parked = Str.create("worker.parked");
        private static readonly Str str_acceptedForWork = Str.create("acceptedForWork");
        private static readonly Str str_EntityUnderConstruction = Str.create("EntityUnderConstruction");
        private static readonly Str str_idle0 = Str.create("idle0");
        private static readonly Str str_queueForWork = Str.create("queueForWork");
        private static readonly Str str_returnedToBase = Str.create("returnedToBase");
        private static readonly Str str_workerBase = Str.create("workerBase");
        private static readonly Str str_changeVariables = Str.create("changeVariables");
        private static readonly Str str_arrowapply = Str.create("arrowapply");

        /// <summary>
        /// Registers the router listeners once, the first time the class is touched.
        /// </summary>
        static UnitWorkQueue()
        {
            Core.eventRouter.registerListener<TriggerCompletedEvent>(delegate (TriggerCompletedEvent action)
            {
                switch (action.TRIGGER_ACTION)
                {
                    // On level completion, every marker entity is destroyed and the marker map is
                    // emptied; mapJobs and the queues are not touched here.
                    case "levelCompleted":
                        IEnumerator it = mapCheckMarks.GetEnumerator();
                        while (it.MoveNext())
                        {
                            HashMap<Entity, Entity>.Entry e = it.Current as HashMap<Entity, Entity>.Entry;
                            if (e.Value != null)
                            {
                                _destroyCheckMark(e.Value);
                            }
                        }
                        mapCheckMarks.Clear();
                        break;
                }
            }
            );

            // Unloading a level drops all queue and worker bookkeeping through clearQueue.
            Core.eventRouter.registerListener<LevelUnLoadedEvent>(delegate (LevelUnLoadedEvent evt)
            {
                clearQueue();
            }
            );

            Core.eventRouter.registerListener((EventCallback<AddEntityToQueueEvent>)tryAddToQueue);
            Core.eventRouter.registerListener((EventCallback<CancelWorkOnItemEvent>)tryCancelWorkOnItem);
        }

        /// <summary>
        /// Has no body; calling it is enough to make the runtime run the static constructor, so the
        /// listeners are in place.
        /// </summary>
        public static void init()
        {
        }

        /// <summary>
        /// Returns the role's free-worker set, creating and storing an empty one when the lookup
        /// gives null; getWorkersSet and getWorkersSetOutOfBase follow the same pattern.
        /// </summary>
        private static HashSet<Entity> getFreeWorkersSet(Str role)
        {
            HashSet<Entity> freeWorkers = mFreeWorkers[role];
            if (freeWorkers == null)
            {
                freeWorkers = new HashSet<Entity>();
                mFreeWorkers[role] = freeWorkers;
            }
            return freeWorkers;
        }

        private static HashSet<Entity> getWorkersSet(Str role)
        {
            HashSet<Entity> workers = myWorkers[role];
            if (workers == null)
            {
                workers = new HashSet<Entity>();
                myWorkers[role] = workers;
            }
            return workers;
        }

        private static HashSet<Entity> getWorkersSetOutOfBase(Str role)
        {
            HashSet<Entity> workers = myWorkersOutOfBase[role];
            if (workers == null)
            {
                workers = new HashSet<Entity>();
                myWorkersOutOfBase[role] = workers;
            }
            return workers;
        }

        /// <summary>
        /// Spawns count workers of the role with their meshes hidden, places them at the first
        /// registered base's dot, parks them and starts each on the idle behaviour tree. It stops
        /// at the first entity that cannot be created, so fewer than count may exist.
        /// </summary>
        public static void registerWorkersAmount(Str role, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Entity entity = Core.gameObjectDescriptorManager.createAndBindEntity(role, true);
                if (entity != null)
                {
                    MeshAnimatorComponent mvComp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    mvComp.meshAnimator.getBaseObject().setActive(false);

                    // If no base is registered, the worker keeps its default position but is still
                    // parked.
                    List<WorkerBaseFeature> ls = getWorkerBases(role);
                    if (ls != null && ls.Count > 0)
                    {
                        WorkerBaseFeature feature = ls[0];
                        UnitsManager.placeEntityAtDot(entity, Str.create(feature.myDot), feature.myWorkerBaseEntity, false);
                        TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        // Lifts the entity by its pivot height, then pushes the updated data into
                        // the Unity transform.
                        transformData.y += transformData.pivot.y;
                        transformData._system_setUpdateTransform(entity.getComponent<TransformComponent>(TransformComponent.index).myTransform);
                    }

                    // Parking sets the parked flag and adds the worker to the at-base set, or
                    // destroys it if a removal is pending.
                    parkWorkerAtBase(entity);
                    BrainComponent brain = entity.getComponent<BrainComponent>(BrainComponent.index);
                    brain.myBrain.setRootTask(AIEngine.getBTree(Str.create("idle")));
                }
                else
                {
                    Debug.LogError("Cannot create worker role = " + role);
                    break;
                }
            }
        }

        /// <summary>
        /// Brings a worker back to base: sets the parked flag, credits any bagged resources and
        /// clears its work state. It then either destroys the worker to honour a pending removal or
        /// adds it to the at-base set.
        /// </summary>
        public static void parkWorkerAtBase(Entity worker)
        {
            UnitWorkComponent workerComponent = worker.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
            BlackboardComponent blackboardComponent = worker.getComponent<BlackboardComponent>(BlackboardComponent.index);
            blackboardComponent.myBlackboard[str_worker_parked] = true;
            // Resources are credited only when the worker's request was not cancelled and its
            // queue action's result is "bag"; cancelled work returns nothing.
            if (workerComponent.myWorkRequest != null && !workerComponent.myIsCancelled)
            {
                if (workerComponent.myWorkRequest.myQueueForWorkAction.myResult == "bag")
                {
                    FeatureBase returnedToBase = blackboardComponent.myBlackboard[str_returnedToBase] as FeatureBase;
                    if (returnedToBase != null)
                    {
                        // Runs the returnedToBase feature stored on the blackboard. If that
                        // feature's changeVariables list is non-empty, it is reported as resources
                        // added to the worker's base entity.
                        returnedToBase.doActions(null, null);
                        ActionBase action = returnedToBase.getActionByType(str_changeVariables);
                        if (action != null)
                        {
                            List<CalcVarBase> varlist = ((ChangeVariablesAction)action).myVariables;
                            if (varlist.Count > 0)
                            {
                                Core.eventRouter.fireEvent(new ResourcesAddedEvent(workerComponent.myWorkerBaseFeature.myWorkerBaseEntity, varlist));
                            }
                        }
                        // Removing the entry stops the same feature from being applied again at
                        // the next parking.
                        blackboardComponent.myBlackboard.Remove(str_returnedToBase);
                    }
                }
            }
            // The reset comes after the checks above, because they read the request and the
            // cancelled flag.
            workerComponent.reset();

            GameObjectDescriptorComponent descrComponent = worker.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            Str role = descrComponent.myGameObjectDescriptor.getRole();
            // A pending removal wins over rejoining. For example, with a counter of 2, this worker
            // is dropped from the free set and destroyed, and the counter becomes 1.
            var workersToRemove = getWorkersToRemove(role);
            if (workersToRemove > 0)
            {
                getFreeWorkersSet(role).Remove(worker);
                removeWorker(worker);
                setWorkersToRemove(role, --workersToRemove);
            }
            else
            {
                incWorker(descrComponent.myGameObjectDescriptor.getRole(), worker);
                WorkerBaseFeature myWorkerBase = descrComponent.myGameObjectDescriptor.getFeature(str_workerBase) as WorkerBaseFeature;
                // The mesh stays visible only for a self-based worker base that is not marked
                // invisible at base; a descriptor without a worker base feature is always hidden.
                if (myWorkerBase == null || !myWorkerBase.mySelfBased || myWorkerBase.myInvisibleAtBase)
                {
                    MeshAnimatorComponent mvComp = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    mvComp.meshAnimator.getBaseObject().setActive(false);
                }
            }
        }

        public static void freeWorker(Str role, Entity worker)
        {
            HashSet<Entity> freeWorkersForRole = getFreeWorkersSet(role);
            freeWorkersForRole.Add(worker);
        }

        public static void busyWorker(Str role, Entity worker)
        {
            HashSet<Entity> freeWorkersForRole = getFreeWorkersSet(role);
            freeWorkersForRole.Remove(worker);
        }

        /// <summary>
        /// An unseen role gets an empty set here, so the result is 0.
        /// </summary>
        public static int freeWorkersCount(Str role)
        {
            HashSet<Entity> freeWorkersForRole = getFreeWorkersSet(role);
            return freeWorkersForRole.Count;
        }

        /// <summary>
        /// Moves the worker into the at-base set and out of the out-of-base set, then broadcasts
        /// the new at-base count.
        /// </summary>
        public static void incWorker(Str workerRole, Entity worker)
        {
            HashSet<Entity> workers = getWorkersSet(workerRole);
            workers.Add(worker);
            HashSet<Entity> workers2 = getWorkersSetOutOfBase(workerRole);
            workers2.Remove(worker);
            Core.eventRouter.fireEvent(new WorkersAmountAtBaseChangedEvent(workerRole, getWorkersAtBaseCount(workerRole)));
        }

        /// <summary>
        /// Only a worker carrying the parked flag is moved out of base and has the flag cleared, so
        /// a second call for the same departure leaves the sets unchanged; the count event fires
        /// either way.
        /// </summary>
        public static void decWorker(Str workerRole, Entity worker)
        {
            BlackboardComponent blackboardComponent = worker.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if (blackboardComponent.myBlackboard.Contains(str_worker_parked))
            {
                HashSet<Entity> workers = getWorkersSet(workerRole);
                workers.Remove(worker);
                HashSet<Entity> workers2 = getWorkersSetOutOfBase(workerRole);
                workers2.Add(worker);
                blackboardComponent.myBlackboard.Remove(str_worker_parked);
            }
            Core.eventRouter.fireEvent(new WorkersAmountAtBaseChangedEvent(workerRole, getWorkersAtBaseCount(workerRole)));
        }

        public static int getWorkersAtBaseCount(Str role)
        {
            HashSet<Entity> workers = getWorkersSet(role);
            return workers.Count;
        }

        public static int getWorkersOutOfBaseCount(Str role)
        {
            HashSet<Entity> workers = getWorkersSetOutOfBase(role);
            return workers.Count;
        }

        /// <summary>
        /// Reads the pending-removal counter; unRegisterWorkersAmount raises it and
        /// parkWorkerAtBase lowers it.
        /// </summary>
        public static int getWorkersToRemove(Str role)
        {
            return myWorkersRemove[role];
        }

        public static void setWorkersToRemove(Str role, int counter)
        {
            myWorkersRemove[role] = counter;
        }

        /// <summary>
        /// Removes a single worker per call, whatever count is. An at-base worker is destroyed at
        /// once; otherwise the role's pending-removal counter is raised, so the next worker to park
        /// is destroyed instead.
        /// </summary>
        public static void unRegisterWorkersAmount(Str role, int count)
        {
            HashSet<Entity> workers = getWorkersSet(role);
            if(workers.Count > 0)
            {
                // The break right after Remove ends the loop before the enumerator moves on over
                // the changed set, so the worker taken is whichever one enumeration yields first.
                foreach (var worker in workers)
                {
                    workers.Remove(worker);
                    getFreeWorkersSet(role).Remove(worker);
                    removeWorker(worker);
                    break;
                }
            }
            else
            {
                myWorkersRemove[role]++;
            }
        }

        /// <summary>
        /// Applies the entity's level-unload policies, if it has any, before removing it from the
        /// entity engine; _destroyCheckMark does the same for markers.
        /// </summary>
        public static void removeWorker(Entity entity)
        {
            LevelUnloadedPoliciesComponent levelUnloadedPolices = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
            if (levelUnloadedPolices != null)
            {
                levelUnloadedPolices.apply(entity);
            }
            Core.entityEngine.removeEntity(entity);
        }

        public static bool isThereWork(Str role)
        {
            // Counts every queued request, including ones that are partly staffed.
            return getQueue(role).Count > 0;
        }

        /// <summary>
        /// Hands the first queued request to the worker when the role has a registered base, enough
        /// free workers and a path to the item. Otherwise it returns false and leaves the queue
        /// untouched.
        /// </summary>
        public static bool acceptWork(Str role, Entity worker)
        {
            RedBlackTree el = getQueue(role);
            if (el == null || el.Count == 0)
            {
                return false;
            }
            List<WorkerBaseFeature> workerBase = myWorkerAcceptors[role];
            if (workerBase != null && workerBase.Count > 0)
            {
                RBNode node = el.GetMinimumNode();
                AddEntityToQueueEvent work = (AddEntityToQueueEvent)node.Key;
                QueueForWorkFeature myQueueForWorkFeature = work.myQueueForWorkFeature;
                // This is the number of workers the job still lacks. For example, a job needing 3
                // with 1 assigned lacks 2, so it is refused while only 1 worker is free.
                int amountToWork = myQueueForWorkFeature.getWorkersAmount() - work.myWorkers.Count;
                if (amountToWork > freeWorkersCount(role))
                {
                    return false;
                }
                WorkerBaseFeature worderBase = workerBase[0];
                Entity entity = work.myEntity;
                List<Node<SpotNode>> path = WorkerBaseFeature.findPath(worker, entity, true);
                if (path == null)
                {
                    return false;
                }
                // The request leaves the tree only when it is fully staffed; until then, the same
                // minimum node is offered to the next worker.
                work.myWorkers.Add(worker);
                if (work.myWorkers.Count == myQueueForWorkFeature.getWorkersAmount())
                {
                    el.RB_Delete(node);
                }
                // process work.
                worderBase.processWorkRequest(work, path, worker);

                // Moves the worker out of base and out of the free set, which lowers the counts
                // checked by _tryAddToQueue and by the next acceptWork.
                decWorker(role, worker);
                busyWorker(role, worker);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Puts a request back into the role's queue, where it is placed again by its CompareTo.
        /// </summary>
        public static void rejectWork(Str role, AddEntityToQueueEvent work)
        {
            getQueue(role).RB_Insert(work);
        }

        public static List<WorkerBaseFeature> getWorkerBases(Str role)
        {
            return myWorkerAcceptors[role];
        }

        /// <summary>
        /// Creates the role's list on first registration; registering the same base twice adds it
        /// twice.
        /// </summary>
        public static void registerWorkerRole(Str role, WorkerBaseFeature workerBaseFeature)
        {
            List<WorkerBaseFeature> acceptors = myWorkerAcceptors[role];
            if (acceptors == null)
            {
                acceptors = new List<WorkerBaseFeature>();
                myWorkerAcceptors[role] = acceptors;
            }
            acceptors.Add(workerBaseFeature);
        }

        public static void unRegisterWorkerRole(Str role, WorkerBaseFeature workerBaseFeature)
        {
            List<WorkerBaseFeature> acceptors = myWorkerAcceptors[role];
            if (acceptors != null)
            {
                acceptors.Remove(workerBaseFeature);
            }
        }

        /// <summary>
        /// Runs the marker's level-unload policies, removes the marker and announces that a marker
        /// is gone.
        /// </summary>
        private static void _destroyCheckMark(Entity checkMark)
        {
            LevelUnloadedPoliciesComponent levelUnloadedPolices = checkMark.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
            if (levelUnloadedPolices != null)
            {
                levelUnloadedPolices.apply(checkMark);
            }
            Core.entityEngine.removeEntity(checkMark);
            Core.eventRouter.fireEvent(new CheckMarkEvent(false));
        }

        /// <summary>
        /// Forgets the item's job and destroys its marker; returns true only when a marker existed.
        /// </summary>
        public static bool removeCheckMark(Entity entity)
        {
            mapJobs.Remove(entity);
            Entity checkMark = mapCheckMarks[entity];
            if (checkMark != null)
            {
                mapCheckMarks.Remove(entity);
                _destroyCheckMark(checkMark);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Entry point for queue requests. When a request was neither queued nor newly marked, the
        /// item's queueForWork feature runs its cannot-queue actions. An item that is already
        /// queued returns true, so it triggers nothing.
        /// </summary>
        private static void tryAddToQueue(AddEntityToQueueEvent evt)
        {
            bool markChanged;
            bool res = _tryAddToQueue(evt, out markChanged);
            if (!markChanged && !res)
            {
                GameObjectDescriptorComponent descriptorComp = evt.myEntity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                QueueForWorkFeature qFeature = descriptorComp.myGameObjectDescriptor.getFeature(str_queueForWork) as QueueForWorkFeature;
                if (qFeature != null)
                {
                    qFeature.doActionsWhenCannotQueueForFork(evt.myEntity);
                }
            }
        }

        private static void tryCancelWorkOnItem(CancelWorkOnItemEvent evt)
        {
            Str actor = evt.myQueueForWorkAction.myActor;
            cancelWorkOnItem(evt.myEntity, actor);
        }

        /// <summary>
        /// Cancels an item's request. Every assigned worker is flagged cancelled, so parking
        /// credits nothing; the request leaves the role's queue, the cost is refunded and
        /// announced, and the item's acceptedForWork entry is cleared. Returns false when the item
        /// had no request, though any marker is still removed.
        /// </summary>
        public static bool cancelWorkOnItem(Entity entity, Str role)
        {
            AddEntityToQueueEvent work = mapJobs[entity];
            removeCheckMark(entity);
            if (work != null)
            {
                List<Entity> workers = work.myWorkers;
                for (int i = 0; i < workers.Count; i++)
                {
                    var workingEntity = workers[i];
                    UnitWorkComponent unitWorkComponent = workingEntity.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
                    unitWorkComponent.myIsCancelled = true;
                }
                work.myWorkers.Clear();
                getQueue(role).RB_Delete(work);
                mapJobs.Remove(entity);
                GameObjectDescriptorComponent descriptorComp = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase queueForWork = descriptorComp.myGameObjectDescriptor.getFeature(str_queueForWork);
                if (queueForWork != null)
                {
                    queueForWork.refundCost();
                    // Events are fired only when the cost list is non-empty.
                    if (queueForWork.getCost().Count > 0)
                    {
                        Core.eventRouter.fireEvent(new ResourcesAddedEvent(entity, queueForWork.getCost()));
                        Core.eventRouter.fireEvent(new RefundCostEvent(queueForWork.getCost()));
                    }
                }
                BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                blackboardComponent.myBlackboard[str_acceptedForWork] = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the role's queue, creating one with QueueEntryComparer on first use, so callers
        /// such as isThereWork and rejectWork always get a tree.
        /// </summary>
        private static RedBlackTree getQueue(Str role)
        {
            RedBlackTree el = myWorkQueue[role];
            if (el == null)
            {
                el = new RedBlackTree(new QueueEntryComparer());
                myWorkQueue[role] = el;
            }
            return el;
        }

        /// <summary>
        /// Checks, in order, that the item is not destroyed, is not under construction, still owns
        /// this queue feature and is not already queued; an already-queued item returns true with
        /// markChanged false. It then needs a reachable worker base, an affordable cost and, in
        /// normal mode, available workers. Only then is the request queued, the cost spent and the
        /// marker added.
        /// </summary>
        private static bool _tryAddToQueue(AddEntityToQueueEvent evt, out bool markChanged)
        {
            markChanged = false;
            NameComponent nameComponent = evt.myEntity.getComponent<NameComponent>(NameComponent.index);
            if (nameComponent.MarkedAsDestroyed)
            {
                return false;
            }
            BlackboardComponent blackboardComponent = evt.myEntity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if (blackboardComponent.myBlackboard[str_EntityUnderConstruction] != null)
            {
                return false;
            }
            GameObjectDescriptorComponent descriptorComp = evt.myEntity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (descriptorComp != null)
            {
                if (descriptorComp.myGameObjectDescriptor.getFeature(evt.myQueueForWorkFeature.getName()) != evt.myQueueForWorkFeature)
                {
                    return false;
                }
            }

            Str role = evt.myQueueForWorkAction.myActor;
            AddEntityToQueueEvent work = mapJobs[evt.myEntity];
            if (work != null)
            {
                return true;
            }
            WorkerBaseFeature workerBaseFeature = null;
            List<Node<SpotNode>> path = WorkerBaseFeature.findPathTo(evt.myEntity, out workerBaseFeature, role);
            // A path that showImpassablePath reports on is treated as no path.
            if (path != null && WorkerBaseFeature.showImpassablePath(path, workerBaseFeature))
            {
                path = null;
            }
            FeatureBase queueForWork = evt.myQueueForWorkFeature;
            // The cost check runs before the base check, so a lack of resources is logged even
            // when no base exists.
            if (queueForWork != null && !queueForWork.canDoActions())
            {
                log.info("Cannot do action, due to lack of resources: actor = " + role, new object[0]);
                return false;
            }
            if (workerBaseFeature == null)
            {
                return false;
            }
            if (path != null)
            {
                if (Core.getCurrentGameplayMode() == "normal")
                {
                    // Normal mode refuses new work when no worker is at base and the markers
                    // already equal or exceed the workers out of base. For example, with 0 at base
                    // and 2 out, a third marker is refused once 2 exist.
                    if (getWorkersAtBaseCount(role) == 0 && getMarkersCount() >= getWorkersOutOfBaseCount(role))
                    {
                        return false;
                    }
                }
                getQueue(role).RB_Insert(evt);
                addCheckMark(queueForWork, evt, blackboardComponent);
                markChanged = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Spends the cost and spawns the arrow marker over the item with a quarter-second fade-in.
        /// It records the marker, the job and the acceptedForWork blackboard entry before
        /// announcing the accepted work and the current at-base count.
        /// </summary>
        private static void addCheckMark(FeatureBase queueForWork, AddEntityToQueueEvent evt, BlackboardComponent blackboardComponent)
        {
            queueForWork.canDoActionsAndSpend();
            if (queueForWork.getCost().Count > 0)
            {
                Core.eventRouter.fireEvent(new ResourcesRemovedEvent(evt.myEntity, queueForWork.getCost()));
            }
            TransformDataComponent transformDataComponent = evt.myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            Entity arrowApplyEntity = new MeshAnimatorSerializer(str_arrowapply, str_idle0).createEntity();
            MeshAnimatorComponent maComp = arrowApplyEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator meshAnimator = maComp.meshAnimator;
            LevelObject levelObject = LevelObject.getLevelObject();
            DisplayObject gridLayer = levelObject.getGridLayer();
            gridLayer.addChild(meshAnimator.getBaseObject(), new Vector3());
            Dot dot = DotsComponent.getBaseCenterDotForEntity(evt.myEntity);
            Vector3 pos = DotsComponent.getDotAbsolutePositionForEntity(evt.myEntity, dot, transformDataComponent, false);
            Bounds bounds = meshAnimator.recalculateBounds();
            // The horizontal offset is a sixth of the marker's width, so bounds 1.2 wide shift it
            // right by 0.2. x and y are rounded to two digits, and z is the grid layer's z less 90
            // and less the dot's z.
            float padding = (bounds.max.x - bounds.min.x) / 6f;
            TransformDataComponent tdataComp = arrowApplyEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            tdataComp.setScale(0.5f, 0.5f);
            tdataComp.setPosition(new Vector3(
                NIMathUtils.roundXdigits(pos.x + padding, 2),
                NIMathUtils.roundXdigits(pos.y - transformDataComponent.pivot.y, 2),
                gridLayer.transform.localPosition.z - 90f - pos.z
            ));
            TransformComponent tcomp = arrowApplyEntity.getComponent<TransformComponent>(TransformComponent.index);
            tdataComp._system_setUpdateTransform(tcomp.myTransform);
            mapCheckMarks[evt.myEntity] = arrowApplyEntity;
            mapJobs[evt.myEntity] = evt;
            blackboardComponent.myBlackboard[str_acceptedForWork] = str_acceptedForWork;
            Str actor = evt.myQueueForWorkAction.myActor;
            Core.eventRouter.fireEvent(new WorkAcceptedEvent(actor));
            Core.eventRouter.fireEvent(new WorkersAmountAtBaseChangedEvent(actor, getWorkersAtBaseCount(actor)));
            ITween tween = TweenEffects.alphaEffect(meshAnimator, true, 0, 1, 0.25f, EaseCubic.easeIn);
            TweenEngine.addTween(tween);
            // When the marker's base object is destroyed, the fade is run to its end with a
            // maximal update step and then destroyed.
            meshAnimator.getBaseObject().addDestroyHandler(new HookHandler(delegate {
                tween.update(Int32.MaxValue);
                tween.destroy();
            }));
            Core.eventRouter.fireEvent(new CheckMarkEvent(true));
        }

        /// <summary>
        /// Counts items that currently have a marker, whether still queued or already being worked
        /// on.
        /// </summary>
        public static int getMarkersCount()
        {
            return mapCheckMarks.Count;
        }

        /// <summary>
        /// Drops at-base, free and out-of-base sets, removal counters, markers, jobs and queues
        /// without destroying marker entities. Acceptors survive.
        /// </summary>
        public static void clearQueue()
        {
            myWorkers.Clear();
            myWorkersOutOfBase.Clear();
            mFreeWorkers.Clear();
            myWorkersRemove.Clear();
            mapCheckMarks.Clear();
            mapJobs.Clear();
            myWorkQueue.Clear();
        }

    }
}
