/*
 * Lets a game object act as the base for workers of a role, and routes workers from it to items
 * that are waiting for work. Binding registers the feature under its role with UnitWorkQueue; a
 * self-based object becomes the worker itself and gets a separate base entity at its position.
 * findPathTo resolves the role and the base, findPath runs a wave search over the level's spot
 * graph, and isPathPassable judges the result. When the route fails, showImpassablePath draws
 * fading waypoints. processWorkRequest sets a worker running along the path, and atPlace uses the
 * target's mesh bounds to decide when it has arrived.
 */
using System;
using System.Collections.Generic;
using Game;
using ni.@async;
using ni.ai.b3;
using ni.ai.b3.component;
using ni.animation.mesh;
using ni.algo.collection;
using ni.algo.graph;
using ni.algo;
using ni.debug;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.preloader;
using ni.serialization;
using ni.tween;
using ni.tween.ease;
using ni.utils.str;
using UnityEngine;
using Transform = ni.ee.components.TransformComponent;

namespace ni.game.logic.features {
	/// <summary>
	/// Фича рабочей базы.
	/// </summary>
	public class WorkerBaseFeature : FeatureBase {
		/// <summary>
		/// Worker role key this base serves. It is used to register with UnitWorkQueue and to name
		/// the created base object.
		/// </summary>
		public Str myRole;
		public string myDot;
		/// <summary>
		/// Entity that workers start paths from: the bound entity, or the separately created base
		/// entity for a self-based worker. It is null after unbind.
		/// </summary>
		public Entity myWorkerBaseEntity;
		public bool mySelfBased;
		public bool myInvisibleAtBase;

		static private readonly Str str_worker_parked = Str.create("worker.parked");
		static private readonly Str str_idle = Str.create("idle");
		static private readonly Str str_runToWork = Str.create("runToWork");
		/// <summary>
		/// Pending jobs and waypoint entities of the route on display. They are static, so every
		/// base shares them and a new display replaces the old one.
		/// </summary>
		static private FunctionJob myShowImpassablePath = null;
		static private FunctionJob myCreateImpassablePath = null;
		static private List<Entity> myImpossiblePath = new List<Entity>();
		static private readonly Str str_wrongpoint = Str.create("wrongpoint");
		static private readonly Str str_idle0 = Str.create("idle0");
		static private readonly Str str_run0 = Str.create("run0");
		static private readonly Str str_queueForWork = Str.create("queueForWork");
		static private readonly Str str_waypoint = Str.create("waypoint");
		static private readonly Str str_IsRunningToWork = Str.create("IsRunningToWork");
		static private HashMap<Str, float> patchObjects = new HashMap<Str, float>();
		/// <summary>
		/// Margins keyed by mesh name and read by atPlace. A positive value widens the target's
		/// bounds by that much for the arrival check.
		/// </summary>
		static WorkerBaseFeature ( ) {
			patchObjects.Add(Str.create("bloodburgerbox"), 0.18f);
			patchObjects.Add(Str.create("laboratorybox"), 0.18f);
			patchObjects.Add(Str.create("mintbox"), 0.18f);
			patchObjects.Add(Str.create("quarrybox"), 0.18f);
			patchObjects.Add(Str.create("sawmillbox"), 0.18f);
			patchObjects.Add(Str.create("garlic"), 0.07f);
			patchObjects.Add(Str.create("rock"), 0.18f);
			patchObjects.Add(Str.create("goldgarlic"), 0.18f);
			patchObjects.Add(Str.create("boulder"), 0.18f);
		}
		/// <summary>
		/// Reads the role, the dot name and the flags. When a key is absent, dot defaults to empty
		/// and both flags to false.
		/// </summary>
		public override void loadFromJson(JsonSerializer json) {
			base.loadFromJson(json);
			myRole = json.getStr("role");
			myDot = json.getString("dot", string.Empty);
			mySelfBased = json.getBool("selfbased", false);
			myInvisibleAtBase = json.getBool("invisibleAtBase", false);
		}

		/// <summary>
		/// Инит сущности работяшки
		/// </summary>
		public static void initWorkerEntity ( Entity entity, Node startBrainTask ) {
			// Gives the entity the components a worker needs to face a direction, follow paths and
			// think. The brain gets a new blackboard whose root task is startBrainTask, which bind
			// sets to the idle tree.
			entity.addComponentAndReturn<Orientation8PositionsComponent>(Core.entityEngine.createComponent<Orientation8PositionsComponent>());
			entity.addComponentAndReturn<PathFollowerComponent>(Core.entityEngine.createComponent<PathFollowerComponent>());

			BrainComponent brain = entity.addComponentAndReturn<BrainComponent>(Core.entityEngine.createComponent<BrainComponent>());
			brain.myBrain = new Blackboard(entity, null);
			brain.myBrain.setRootTask(startBrainTask);
		}

		/// <summary>
		/// Бинд на рабочую базу
		/// </summary>
		public override void bind(Entity entity) {
			// Builds a readable name for the log line only: the object type when a NameComponent
			// exists, otherwise the entity's text, otherwise null.
			string sEntityName = "null";
			if(entity != null) {
				NameComponent name = entity.getComponent<NameComponent>(NameComponent.index);
				if(name == null)
					sEntityName = entity.ToString();
				else
					sEntityName = name.GameObjectType.String;
			}
			log.info("Called WorkerBaseFeature.bind() for entity " + sEntityName + ", myRole = " + myRole);
			base.bind(entity);

			// Registration makes this base findable through UnitWorkQueue.getWorkerBases, which
			// findPathTo reads.
			logic.workqueue.UnitWorkQueue.registerWorkerRole(myRole, this);

			myWorkerBaseEntity = entity;

			// A self-based object is its own worker. It is counted as a worker of the role, given
			// a brain in the idle tree and marked parked, while a new entity stands in as the
			// base.
			if(mySelfBased) {
				logic.workqueue.UnitWorkQueue.incWorker(myRole, entity);
				initWorkerEntity(entity, AIEngine.getBTree(str_idle));

				GameObjectDescriptorComponent desc = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
				Core.gameObjectDescriptorManager.getRoleTypeHandler(desc.myGameObjectDescriptor.getRoleType())(entity, desc.myGameObjectDescriptor.getRole());

				TransformDataComponent _tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
				// With a pivot dot, the offset is stored as the pivot and added to the position,
				// so the entity shifts by the dot's offset. Without one, the position is kept.
				Dot dot = DotsComponent.getDotForEntity(entity, Dot.strPivot);
				if(dot != null) {
					_tdc.pivot = dot.myPosition;
					_tdc.setPosition(_tdc.positionAsVector3() + dot.myPosition);
				}
				BlackboardComponent _blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
				_blackboard.myBlackboard[str_worker_parked] = true;

				Transform _transform = entity.getComponent<Transform>(Transform.index);
				_tdc._system_setUpdateTransform(_transform.myTransform);

				// The new entity replaces the bound one in myWorkerBaseEntity. It carries a
				// DotsComponent, which findPath queries for the pivot dot.
				myWorkerBaseEntity = Core.entityEngine.createEntity();
				myWorkerBaseEntity.addComponent(Core.entityEngine.createComponent<SerializerComponent>());
				myWorkerBaseEntity.addComponent(Core.entityEngine.createComponent<DotsComponent>());

				LevelUnloadedPoliciesComponent levelUnloadedPolicies = myWorkerBaseEntity.addComponentAndReturn<LevelUnloadedPoliciesComponent>(Core.entityEngine.createComponent<LevelUnloadedPoliciesComponent>());
				// The destroy policy removes this base entity when the level unloads.
				levelUnloadedPolicies.myPolicies.add(CommonSerializer._DestroyEntityPolicy);

				TransformDataComponent tdc = myWorkerBaseEntity.addComponentAndReturn<TransformDataComponent>(Core.entityEngine.createComponent<TransformDataComponent>());
				Transform tc = myWorkerBaseEntity.addComponentAndReturn<Transform>(Core.entityEngine.createComponent<Transform>());
				tc.myTransform = new GameObject("WORKERBASE: " + myRole).transform;

				LevelObject levelObject = LevelObject.getLevelObject();
				EELevelObject eeLevelObject = levelObject as EELevelObject;
				eeLevelObject.getGridLayer().addChild(tc.myTransform.gameObject);

				// Only x and y are copied now. z is set by the job queued below from the worker's
				// Unity transform as it stands when that job runs.
				tdc.x = _tdc.x;
				tdc.y = _tdc.y;

				Core.entityEngine.addEntity(myWorkerBaseEntity);

				Core.gameplayProcessor.queueJob(0, ( ) => {
					tdc.z = _transform.myTransform.localPosition.z;
				}, "create worker base");
			}
		}

		/// <summary>
		/// Анбинд с рабочей базы
		/// </summary>
		public override void unbind(Entity entity) {
			// Unregisters from the role and drops the base reference, so findPathTo no longer
			// returns this base.
			base.unbind(entity);
			logic.workqueue.UnitWorkQueue.unRegisterWorkerRole(myRole, this);
			myWorkerBaseEntity = null;
		}
		static private void destroyImpossiblePath ( ) {
			// Cancels any pending waypoint or timeout job, then runs each waypoint's level-unload
			// policies before removing it. With nothing shown, this does nothing.
			if(myShowImpassablePath != null) {
				Core.jobProcessor.cancelJob(myShowImpassablePath);
				myShowImpassablePath = null;
			}
			if(myCreateImpassablePath != null) {
				Core.jobProcessor.cancelJob(myCreateImpassablePath);
				myCreateImpassablePath = null;
			}
			for(int i = 0; i < myImpossiblePath.Count; i++) {
				Entity waypoint = myImpossiblePath[i];
				LevelUnloadedPoliciesComponent levelUnloadedPolicies = waypoint.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
				if(levelUnloadedPolicies != null)
					levelUnloadedPolicies.apply(waypoint);
				Core.entityEngine.removeEntity(waypoint);
			}
			myImpossiblePath.Clear();
		}

		/// <summary>
		/// When no role is given, it is taken from the actor of the item's queueForWork action.
		/// Null is returned if the item lacks a descriptor, that feature or that action.
		/// </summary>
		static public List<Node<SpotNode>> findPathTo(Entity itemToWorkOn, out WorkerBaseFeature workerBaseFeature, Str workerRole = null) {
			workerBaseFeature = null;
			if(workerRole == null) {
				GameObjectDescriptorComponent gameObjectDescriptorComponent = itemToWorkOn.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
				if(gameObjectDescriptorComponent == null) {
					return null;
				}

				FeatureBase feature = gameObjectDescriptorComponent.myGameObjectDescriptor.getFeature(str_queueForWork);
				if(feature == null) {
					return null;
				}

				QueueForWorkAction queueForWorkAction = feature.getActionByType(str_queueForWork) as QueueForWorkAction;
				if(queueForWorkAction == null) {
					return null;
				}

				workerRole = queueForWorkAction.myActor;
			}

			List<Node<SpotNode>> path = null;
			// The first registered base of the role is used and returned through
			// workerBaseFeature. Without one, the path starts from the first entity of the first
			// base role id that has any; workerBaseFeature then stays null, so showImpassablePath
			// draws the route red.
			List<WorkerBaseFeature> workerBases = logic.workqueue.UnitWorkQueue.getWorkerBases(workerRole);
			if(workerBases != null && workerBases.Count > 0) {
				workerBaseFeature = workerBases[0];
				path = findPath(workerBaseFeature.myWorkerBaseEntity, itemToWorkOn);
			} else {
				//Проверяем OBJID-ы баз
				GameObjectDescriptor workerDescriptor = Core.gameObjectDescriptorManager.getDescriptor(workerRole);
				if(workerDescriptor != null && workerDescriptor.getBaseRole() != null) {
					foreach(Str baseRoleOBJID in workerDescriptor.getBaseRole()) {
						List<Entity> baseList = Core.gameObjectDescriptorManager.getEntitiesWithRole(baseRoleOBJID);
						if(baseList.Count > 0) {
							path = findPath(baseList[0], itemToWorkOn);
							break;
						}
					}
				}
			}
			return path;
		}

		/// <summary>
		/// Обработка пути
		/// </summary>
		static public bool showImpassablePath(List<Node<SpotNode>> path, WorkerBaseFeature workerBaseFeature) {
			// Returns true and displays the route when no base was found or the route is not
			// passable. Otherwise it removes any shown route and returns false. In both cases the
			// previous display is cleared first.
			if(workerBaseFeature == null || !isPathPassable(path)) {
				Core.eventRouter.fireEvent<ImpossiblePathEvent>(new ImpossiblePathEvent());

				destroyImpossiblePath();
				int pointIndex = 0;
				bool bRed = (workerBaseFeature == null);
				// Each run places the waypoint at pointIndex and advances the index, so runs walk
				// the path in order. bRed is captured by the closure and starts true when there is
				// no base; once a point turns red, every later point stays red.
				myCreateImpassablePath = Core.jobProcessor.queueJob(5, ( ) => {
					createWayPoint(ref bRed, path, pointIndex);
					pointIndex++;
				}, "show waypoints", true, path.Count);

				// After the delay the route is removed. The field is cleared first so
				// destroyImpossiblePath does not cancel the job that is running.
				myShowImpassablePath = Core.jobProcessor.queueJob(2000, ( ) => {
					myShowImpassablePath = null;
					destroyImpossiblePath();
				}, "destroy path");

				return true;
			}

			destroyImpossiblePath();
			return false;
		}

		/// <summary>
		/// Snaps both ends to their nearest spots. The start uses its pivot dot; the target uses
		/// its pivot dot or, lacking one, its transform position.
		/// </summary>
		static public List<Node<SpotNode>> findPath(Entity from, Entity to, bool addFinishPoint = true) {
			EELevelObject eeLevelObject = LevelObject.getLevelObject() as EELevelObject;
			Vector3 fromPosition = DotsComponent.getDotAbsolutePositionForEntity(from, Dot.strPivot);
			Spot fromSpot = eeLevelObject.findNearestSpot(fromPosition);
			Dot toDot = DotsComponent.getDotForEntity(to, Dot.strPivot);
			Vector3 toPosition;
			Spot toSpot;
			if(toDot != null) {
				toPosition = DotsComponent.getDotAbsolutePositionForEntity(to, Dot.strPivot);
				toSpot = eeLevelObject.findNearestSpot(toPosition);
			} else {
				toPosition = to.getComponent<TransformDataComponent>(TransformDataComponent.index).positionAsVector3();
				toSpot = eeLevelObject.findNearestSpot(toPosition);
			}
			var g = eeLevelObject.getSpotGraph();
			// Node states are cleared so the wave search starts fresh on the shared graph.
			g.clearNodeStates();
			// Blocked spots cost 10000 against 1 for free ones, so the route crosses a blocked
			// spot only when every free way costs more.
			var path = WaveSearch<SpotNode>.findPath(g.getNode(fromSpot.mySpotData), g.getNode(toSpot.mySpotData), (SpotNode spot) => {
				return (spot.isBlocked()) ? 10000 : 1;
			});
			// The finish point is a terminator node with no entity, placed at the target's exact x
			// and y and one z unit above the last spot. The walk therefore ends on the target, not
			// on the nearest spot.
			if(path != null && addFinishPoint) {
				Node<SpotNode> lastSpot = path[path.Count - 1];
				SpotNode finishSpot = new SpotNode(null, true);
				finishSpot.myPosition = new Vector3(toPosition.x, toPosition.y, lastSpot.getValue().myPosition.z + 1);
				path.Add(new Node<SpotNode>(finishSpot));
			}
			return path;
		}
		/// <summary>
		/// Spawns a wrongpoint mesh at the path node. It is tinted with the hue-0 HSLA when bRed is
		/// set or the node is blocked, otherwise with the other tint, and is added to the grid
		/// layer and to myImpossiblePath.
		/// </summary>
		static private void createWayPoint(ref bool bRed, List<Node<SpotNode>> path, int index) {
			Entity entity = new MeshAnimatorSerializer(str_wrongpoint, str_idle0).createEntity();
			MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
			TransformDataComponent pointPosition = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);

			Vector3 newPos = path[index].getValue().myPosition;
			if(bRed || path[index].getValue().isBlocked()) {
				meshAnimator.setUseHSLAMultiple(true);
				meshAnimator.setHSLA(new Vector4(0, 1, 0.25f, 0.75f));

				bRed = true;
			} else {
				meshAnimator.setUseHSLAMultiple(true);
				meshAnimator.setHSLA(new Vector4(1.3f, 1, 0.25f, 0.75f));
			}
			pointPosition.setPosition(newPos);
			myImpossiblePath.Add(entity);

			EELevelObject eeLevelObject = LevelObject.getLevelObject() as EELevelObject;
			eeLevelObject.getGridLayer().addChild(meshAnimator.getBaseObject());

			// Alpha ramps along long paths. For 10 nodes, total is 6, indices 0 to 6 get 0.4 and
			// index 9 gets 0.4 + 3 × 0.6 / 4 = 0.85. Paths of five nodes or fewer stay fully
			// opaque.
			float destAlpha = 1f;
			if(path.Count > 5) {
				int total = (int)(path.Count * 0.6f);
				if(total > index) {
					destAlpha = 0.4f;
				} else {
					int left = (path.Count - total);
					destAlpha = 0.4f + (index - total) * (0.6f / left);
				}
			}

			TweenComponent tween = entity.getComponent<TweenComponent>(TweenComponent.index);
			if(tween != null) {

				// Fades the waypoint in to destAlpha over 0.2 and keeps the tween on the entity
				// under the waypoint key.
				ITween fadein = TweenEffects.createEntityTween(entity, 0.2f, destAlpha, true, true);
				if(fadein != null) {
					TweenEngine.addTween(fadein);
					tween.addTween(str_waypoint, fadein);
				}
			}
		}
		/// <summary>
		/// A route with no blocked node passes, and one with two or more fails. With exactly one,
		/// it passes only if that node is the last real spot: the one before a terminator, or the
		/// last node when there is none. For start, blocked spot, terminator, the middle node is
		/// read and true is returned.
		/// </summary>
		static public bool isPathPassable(List<Node<SpotNode>> path) {
			int blockers = 0;
			for(int i = 0; i < path.Count; i++) {

				Node<SpotNode> node = path[i];
				if(node.getValue().isBlocked()) {
					blockers++;
					if(blockers > 1)
						return false;
				}
			}
			if(blockers == 1) {
				SpotNode lastSpot = path[path.Count - 1].getValue();
				if(lastSpot.isTerminator())
					return path[path.Count - 2].getValue().isBlocked();
				return lastSpot.isBlocked();
			}
			return true;
		}

		/// <summary>
		/// Switches the worker's brain to the runToWork tree, plays run0, clears the follower and
		/// shows the worker's mesh. It then feeds the position of every path node in as a
		/// checkpoint and always returns true.
		/// </summary>
		public bool processWorkRequest(AddEntityToQueueEvent evt, List<Node<SpotNode>> path, Entity worker) {
			BrainComponent brainComponent = worker.getComponent<BrainComponent>(BrainComponent.index);
			Blackboard myBlackboard = brainComponent.myBrain;
			myBlackboard.setRootTask(AIEngine.getBTree(str_runToWork));

			MeshAnimatorComponent meshAnimatorComponent = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
			meshAnimator.setSequence(str_run0, false);

			PathFollowerComponent pathFollower = worker.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
			pathFollower._sys_reset();
			pathFollower.isFollowing = true;

			MeshAnimatorComponent targetMeshAnimatorComponent = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			targetMeshAnimatorComponent.meshAnimator.getBaseObject().setActive(true);

			// Arrival is judged by atPlace against the requested entity, not by reaching the last
			// checkpoint.
			pathFollower.myAtPlace = ( ) => {
				return atPlace(worker, pathFollower, targetMeshAnimatorComponent, evt.myEntity);
			};
			for(int i = 0; i < path.Count; i++) {
				Node<SpotNode> spotNode = path[i];
				pathFollower.myCheckpoints.Add(spotNode.getValue().myPosition);
				// myFinishSpot ends as the last node that has an entity. The terminator has none,
				// so this is the final real spot.
				if(spotNode.getValue().myEntity != null) {
					pathFollower.myFinishSpot = spotNode.getValue();
				}
			}

			// Stores the request, this base and a cleared cancel flag on the worker so later steps
			// know what it is working on.
			UnitWorkComponent unitWork = worker.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
			unitWork.myWorkRequest = evt;
			unitWork.myWorkerBaseFeature = this;
			unitWork.myIsCancelled = false;
			unitWork.myGameObjectDescriptorComponent = evt.myEntity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
			myBlackboard.setBoolVar(str_IsRunningToWork, true);

			return true;
		}

		private bool checkDistanceForAll(Vector2 workerPosition, Vector2 targetPosition, Bounds bounds) {
			// The worker must lie inside the target's bounds shrunk to 80% around its position.
			// For example, bounds −1..1 at x 5 give 4.2..5.8.
			float x_min = targetPosition.x + (bounds.min.x * 0.8f);
			float x_max = targetPosition.x + (bounds.max.x * 0.8f);
			float y_min = targetPosition.y + (bounds.min.y * 0.8f);
			float y_max = targetPosition.y + (bounds.max.y * 0.8f);

			if(workerPosition.x >= x_min && workerPosition.x <= x_max && workerPosition.y >= y_min && workerPosition.y <= y_max) {
				return true;
			}

			return false;
		}

		private bool checkDistance(Vector2 workerPosition, Vector2 targetPosition, Bounds bounds, float DIST) {
			// The box is the target's bounds widened by DIST on every side. For example, bounds
			// −1..1 at x 5 with DIST 0.18 give 3.82..6.18.
			float x_min = targetPosition.x + bounds.min.x - DIST;
			float x_max = targetPosition.x + bounds.max.x + DIST;
			float y_min = targetPosition.y + bounds.min.y - DIST;
			float y_max = targetPosition.y + bounds.max.y + DIST;

			if(workerPosition.x >= x_min && workerPosition.x <= x_max && workerPosition.y >= y_min && workerPosition.y <= y_max) {
				return true;
			}

			return false;
		}

		private bool atPlace(Entity worker, PathFollowerComponent pathFollowerComponent, MeshAnimatorComponent meshAnimatorComponent, Entity target) {
			// Arrival is not checked while more than three checkpoints remain ahead.
			if(pathFollowerComponent.myCheckpoints.Count - pathFollowerComponent.myCurrentCheckpoint > 3) {
				return false;
			}

			Vector2 workerPosition = DotsComponent.getDotAbsolutePositionForEntity(worker, Str.Empty);
			Vector2 targetPosition = DotsComponent.getDotAbsolutePositionForEntity(target, Str.Empty);
			meshAnimatorComponent = target.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			// Bounds come from the target's mesh and are recalculated on each check.
			Bounds bounds = meshAnimatorComponent.meshAnimator.recalculateBounds();

			MeshAnimatorComponent meshAnimatorCmp = target.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			// The target's mesh name picks the margin from patchObjects. A positive margin uses
			// the widened box; otherwise the 80% box is used.
			float DIST = patchObjects[meshAnimatorCmp.meshAnimator.getName()];
			if(DIST > 0)
				return checkDistance(workerPosition, targetPosition, bounds, DIST);

			return checkDistanceForAll(workerPosition, targetPosition, bounds);
		}
	}
}
