/*
 * Builds a data-driven entity feature from JSON (cost, actions, indicator, trigger conditions) and
 * wires it onto entities. loadFromJson must run before bind, because bind reads the stored JSON
 * for its conditions. bind attaches an affordability indicator and, for each condition, a click,
 * hover, timer or autorun trigger that ends in doActions. It registers each undo step with the
 * entity's GameObjectDescriptorComponent under this feature as key, and unbind hands that key back
 * to the component. Cost values are read from and written to Core.logicManager variables, and
 * timer jobs are stored per entity in a blackboard map keyed by this instance's id.
 */
using System;
using System.Collections.Generic;
using ni.@async;
using ni.algo.collection;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.logic.actions;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;

namespace ni.game.logic.features
{
	public class FeatureBase
	{
		/// <summary>
		/// Shared counter that gives each instance a distinct _id. The id keys this feature's timer
		/// job inside each entity's blackboard map, so one instance can hold a timer on several
		/// entities.
		/// </summary>
		private static int _idGenerator = 0;
		/// <summary>
		/// Kept after loading so bind can read the conditions array later.
		/// </summary>
		private JsonSerializer myFeatureJson = null;
		private int _id = _idGenerator++;
		
		private Str myName = null;
		private Str myIndicator = null;
		private string myDescription = null;
		private string myPresentationName = null;
		private string myIconName = null;
		/// <summary>
		/// Filled from a timer condition in bind, not from loadFromJson; restartTimerJob reuses it.
		/// </summary>
		private bool myTimerRepeatable = false;
		private float myTime = 0f;

		private AutoArray<ActionBase> myActions = new AutoArray<ActionBase>(8);
		private List<CalcVarBase> myCost = new List<CalcVarBase>();

		private int myWorkersAmount = 1;

		/// <summary>
		/// Blackboard key, the name plus ".unbinded", that each condition unbinder sets to
		/// "unbinded".
		/// </summary>
		private Str myUnbindKey = null;
		/// <summary>
		/// Multiplier applied to myTime whenever a timer job is created. Changing it affects an
		/// existing timer only through restartTimerJob.
		/// </summary>
		private float myTimerCoeff = 1f;

		public FeatureBase()
		{
			
		}

		public virtual void loadFromJson(JsonSerializer featureJson)
		{
			myFeatureJson = featureJson;

			myName = myFeatureJson.getStr("name");
			// Built from the name read just above, so these two reads must stay in this order.
			myUnbindKey = Str.create(getName() + ".unbinded");

			myIndicator = myFeatureJson.getStr("indicator");

			myDescription = myFeatureJson.getString("description", string.Empty);
			myPresentationName = myFeatureJson.getString("presentationName", string.Empty);

			myWorkersAmount = myFeatureJson.getInt("workersAmount", 1);

			myIconName = myFeatureJson.getString("iconName", string.Empty);

			// Each action entry is built by ActionFabric. A missing array leaves the list empty,
			// so hasActions returns false.
			JsonSerializer.Array actions = myFeatureJson.getArray("actions");
			if (actions != null) {
				for (int i = 0; i < actions.size(); ++i) {
					JsonSerializer action = actions.getItem(i);
					myActions.add(ActionFabric.loadFromJson(action));
				}
			}

			// Cost is a semicolon-separated list of name=value pairs. For example "gold=10;wood=5"
			// yields two CalcVarFloat entries, gold 10 and wood 5, each checked against the logic
			// variable of the same name.
			string costStr = featureJson.getString("cost", string.Empty);
			if (!string.IsNullOrEmpty(costStr)) {
				string[] costs = costStr.Split(';');
				foreach (string cost in costs) {
					string[] kv = cost.Split('=');
					myCost.Add(new CalcVarFloat(Str.create(kv[0]), NIMathUtils.ParseToFloat(kv[1]), 0f, string.Empty));
				}
			}
		}

		public string getIndicator()
		{
			return myIndicator.String;
		}

		public int getWorkersAmount()
		{
			return myWorkersAmount;
		}

		public string getDescription()
		{
			return myDescription;
		}

		public void setDescription(string description)
		{
			myDescription = description;
		}

		public string getPresentationName()
		{
			return myPresentationName;
		}

		public string getIconName()
		{
			return myIconName;
		}

		private static readonly Str str_feature_timerJob = Str.create("feature_timerJob");
		private static readonly Str str_acceptedForWork = Str.create("acceptedForWork");
		private static readonly Str str_indicator = Str.create("indicator");

		/// <summary>
		/// Applies the current myTimerCoeff to an entity's running timer by cancelling it and
		/// queuing a fresh one. For example, myTime 60 with coeff 0.5 gives a new delay of 30. It
		/// does nothing for a null entity or for one that has no timer from this feature.
		/// </summary>
		public void restartTimerJob(Entity entity)
		{
			if(entity == null)
				return;
			
			var blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			FunctionJob myTimerJob = getTimer(blackboard, _id);
			if (myTimerJob != null) {
				cancelTimerJob(entity);
				createTimerJob(entity, myTimerCoeff*myTime);
			}
		}

		public void setTimerCoeff(float coeff)
		{
			myTimerCoeff = coeff;
		}

		public Str getName()
		{
			return myName;
		}

		public List<CalcVarBase> getCost() {
			return myCost;
		}
		
		/// <summary>
		/// Linear search that returns the first action whose type equals actionType, or null when
		/// none does.
		/// </summary>
		public ActionBase getActionByType(Str actionType)
		{
			for (var i = 0; i < myActions.size(); ++i) {
				if (myActions[i].getType() == actionType) {
					return myActions[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// True when every cost variable currently holds at least the required amount. An empty
		/// cost list always passes.
		/// </summary>
		public bool canDoActions()
		{
			for (var i = 0; i < myCost.Count; ++i) {
				var cost = myCost[i];
				var currentValue = Core.logicManager.getVariable(cost.getName()).getValue();
				if (TypeConvert.asFloat(currentValue) < TypeConvert.asFloat(cost.getValue())) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// All or nothing: the first loop checks every cost before the second loop deducts any, so
		/// a shortfall on any one variable spends nothing.
		/// </summary>
		public bool canDoActionsAndSpend()
		{
			for (var i = 0; i < myCost.Count; ++i) {
				var cost = myCost[i];
				var currentValue = Core.logicManager.getVariable(cost.getName()).getValue();
				if (TypeConvert.asFloat(currentValue) < TypeConvert.asFloat(cost.getValue())) {
					return false;
				}
			}
			for (var i = 0; i < myCost.Count; ++i) {
				var cost = myCost[i];
				Core.logicManager.getVariable(cost.getName()).dec(TypeConvert.asFloat(cost.getValue()));
			}

			return true;
		}

		/// <summary>
		/// Adds each cost back to its logic variable, undoing canDoActionsAndSpend. It does not
		/// check that a spend happened and always returns true.
		/// </summary>
		public bool refundCost()
		{
			for (var i = 0; i < myCost.Count; ++i) {
				var cost = myCost[i];
				Core.logicManager.getVariable(cost.getName()).inc(TypeConvert.asFloat(cost.getValue()));
			}

			return true;
		}

		/// <summary>
		/// Substitutes a no-op so that ActionBase.processAllActions gets a non-null callback.
		/// </summary>
		public virtual void doActions(Entity entity, VoidDelegate completed = null)
		{
			if (completed == null) {
				completed = () => { 
				};
			}
			ActionBase.processAllActions(this, myActions, entity, completed);
		}

		public bool hasActions()
		{
			return !myActions.isEmpty();
		}

		private static readonly Str str_idle0 = Str.create("idle0");
		private static readonly Str str_idle1 = Str.create("idle1");

		/// <summary>
		/// bind takes its conditions from the JSON stored by loadFromJson, so that method must have
		/// run first. Each hook added here registers an unbinder keyed by this feature.
		/// </summary>
		public virtual void bind(Entity entity)
		{
			var gameObjectDescriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);

			// The indicator is a separate animated mesh attached to the entity's animator as the
			// "indicator" reference part. A job queued with the repeat flag set rechecks it. It
			// shows idle1 when the costs are affordable or the blackboard has acceptedForWork set,
			// and idle0 otherwise.
			if (!Str.isNullOrEmpty(myIndicator)) {
				var indicator = MeshAnimator.createFromResource(myIndicator, true);
				indicator.setSequence(str_idle0, false);
				var meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				var meshAnimator = meshAnimatorComponent.meshAnimator;
				meshAnimator.addReferencePart(str_indicator, indicator);
				var job = Core.gameplayProcessor.queueJob(100, () => { 
					// Stops updating once the indicator object has been destroyed.
					if (!indicator.getBaseObject().isAlive()) {
						return;
					}
					var blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
					if (canDoActions() || blackboardComponent.myBlackboard[str_acceptedForWork] != null) {
						indicator.setSequence(str_idle1, false);
					} else {
						indicator.setSequence(str_idle0, false);
					}
				}, "updateBuildingIndicator", true, 0);
				// Undo stops the refresh job and detaches the part, then destroys the mesh from a
				// separately queued job rather than inline.
				gameObjectDescriptorComponent.addUnbinder(this, () => { 
					Core.gameplayProcessor.cancelJob(job);
					meshAnimator.removeReferencePart(str_indicator);
					Core.gameplayProcessor.queueJob(0, () => { 
						if (indicator.getBaseObject().isAlive()) {
							indicator.getBaseObject().destroy();
						}
					}, "destroy indicator", false, 0);
				});
			}

			// Used only in log messages.
			var entityName = "null";
			if (entity != null) {
				var nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
				entityName = nameComponent == null ? entity.ToString() : nameComponent.GameObjectType.String;
			}

			// Conditions are handled in array order. A blackboard condition acts as a gate: when
			// it fails, break ends the loop, so no later condition is bound. For example,
			// [{type=blackboard, var=state, value=built}, {type=click}] wires the click only if
			// the blackboard's state entry equals "built" at bind time.
			var conditions = myFeatureJson.getArray("conditions");
			if (conditions != null) {
				var blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
				for (var i = 0; i < conditions.size(); ++i) {
					var condition = conditions.getItem(i);
					if (condition.getString("type", string.Empty) == "blackboard") {
						var var = condition.getStr("var");
						// The entry is compared as a string. A missing or non-string entry becomes
						// null, which never equals the string value, so it fails an equality gate
						// and passes a "!=" gate.
						var bbValue = blackboardComponent.myBlackboard[var] as string;
						// Any op other than "!=", including none, means equality.
						if (condition.getString("op", string.Empty) == "!=") {
							if (bbValue == condition.getString("value", string.Empty)) {
								break;
							}
						} else {
							if (bbValue != condition.getString("value", string.Empty)) {
								break;
							}
						}
					} else if (condition.getString("type", string.Empty) == "click") {
						var meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
						var meshAnimator = meshAnimatorComponent.meshAnimator;
						meshAnimator.addCollider();
						// On left click it fires EntityClickEvent, then ActionEvents naming the
						// entity's object type and its name where they exist. It then runs the
						// actions from a zero-delay job on Core.jobProcessor rather than inside
						// the listener.
						meshAnimator.setLBClickListener(() => {
							Core.eventRouter.fireEvent(new EntityClickEvent(entity));
							
							var serializerComponent = entity.getComponent<SerializerComponent>(SerializerComponent.index);
							if (serializerComponent != null && !Str.isNullOrEmpty(serializerComponent.mySerializer.getObjectType())) {
								Core.eventRouter.fireEvent(new ni.game.gameresources.events.ActionEvent("buttonClick:EntityWithType_" + serializerComponent.mySerializer.getObjectType()));
							}

							var nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
							if (nameComponent != null && !Str.isNullOrEmpty(nameComponent.Name)) {
								Core.eventRouter.fireEvent(new ni.game.gameresources.events.ActionEvent("buttonClick:EntityWithName_" + nameComponent.Name));
							}

							Core.jobProcessor.queueJob(0, () => { 
								doActions(entity, null);
							}, "actions", false, 0);
						});					
						log.info(
							"FeatureBase.bind() : collider and LBClickListener added for meshAnimator "
							+ meshAnimator.getName() + ", condition type = \"click\", entity : " + entityName
						);
						// Undo marks the blackboard with myUnbindKey and clears the collider and
						// both click listeners.
						gameObjectDescriptorComponent.addUnbinder(this, () => {
							blackboardComponent.myBlackboard[myUnbindKey] = "unbinded";
							meshAnimator.removeCollider();
							meshAnimator.setLBClickListener(null);
							meshAnimator.setRBClickListener(null);
							log.info(
								"GameObjectDescriptorComponent unbinder: collider, LBClickListener and RBClickListener removed for meshAnimator "
								+ meshAnimator.getName() + ", entity : " + entityName
							);
						});

					} else if (condition.getString("type", string.Empty) == "hoverEnter") {
                        var meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                        var meshAnimator = meshAnimatorComponent.meshAnimator;
                        meshAnimator.addCollider();
						// The delegate is held in a variable so the same instance can be passed to
						// removeOnHoverEnterDelegate when unbinding.
						var hoverDelegate = new VoidDelegate(() => {
							Core.jobProcessor.queueJob(0, () => { 
								doActions(entity, null);
							}, "actions", false, 0);
						});
                        meshAnimator.getBaseObject().addOnHoverEnterDelegate(hoverDelegate);
						log.info(
							"FeatureBase.bind() : collider and OnHoverEnterDelegate added for meshAnimator "
							+ meshAnimator.getName() + ", condition type = \"hoverEnter\", entity : " + entityName
						);
                        gameObjectDescriptorComponent.addUnbinder(this, () => { 
							blackboardComponent.myBlackboard[myUnbindKey] = "unbinded";
                            meshAnimator.removeCollider();
                        	meshAnimator.getBaseObject().removeOnHoverEnterDelegate(hoverDelegate);
							log.info(
								"GameObjectDescriptorComponent unbinder: collider and OnHoverEnterDelegate removed for meshAnimator "
								+ meshAnimator.getName() + ", entity : " + entityName
							);
                        });

					} else if (condition.getString("type", string.Empty) == "hoverLeave") {
                        var meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                        var meshAnimator = meshAnimatorComponent.meshAnimator;
                        meshAnimator.addCollider();
						// Same pattern as hoverEnter, using the hover-leave delegate list.
						var hoverDelegate = new VoidDelegate(() => {
							Core.jobProcessor.queueJob(0, () => { 
								doActions(entity, null);
							}, "actions", false, 0);
						});
                        meshAnimator.getBaseObject().addOnHoverLeaveDelegate(hoverDelegate);
						log.info(
							"FeatureBase.bind() : collider and OnHoverLeaveDelegate added for meshAnimator "
							+ meshAnimator.getName() + ", condition type = \"hoverLeave\", entity : " + entityName
						);
                        gameObjectDescriptorComponent.addUnbinder(this, () => { 
							blackboardComponent.myBlackboard[myUnbindKey] = "unbinded";
                            meshAnimator.removeCollider();
                        	meshAnimator.getBaseObject().removeOnHoverLeaveDelegate(hoverDelegate);
							log.info(
								"GameObjectDescriptorComponent unbinder: collider and OnHoverLeaveDelegate removed for meshAnimator "
								+ meshAnimator.getName() + ", entity : " + entityName
							);
                        });

					} else if (condition.getString("type", string.Empty) == "timer") {
						// These values are stored on the instance, so the last timer condition
						// bound sets them for every entity that shares this feature.
						myTimerRepeatable = condition.getBool("repeat", false);
						myTime = condition.getFloat("time", 0f);
						var time = myTimerCoeff*myTime;
						createTimerJob(entity, time);
						gameObjectDescriptorComponent.addUnbinder(this, () => { 
							blackboardComponent.myBlackboard[myUnbindKey] = "unbinded";
							cancelTimerJob(entity);
						});

					} else if (condition.getString("type", string.Empty) == "autorun") {
						// Runs the actions synchronously during bind. No unbinder is registered
						// because nothing stays attached.
						doActions(entity, null);
					}
				}
			}
		}

		public bool isTimerRepeatable()
		{
			return myTimerRepeatable;
		}

		/// <summary>
		/// True while this feature has a job recorded for the entity. A non-repeating timer drops
		/// its entry after it fires.
		/// </summary>
		public bool hasTimerJob(Entity entity)
		{
			var blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			return !(getTimer(blackboard, _id) == null);
		}

		/// <summary>
		/// The delay is truncated to int, so 2.7 becomes 2. A non-repeating job removes its own
		/// entry after running the actions, while a repeating one keeps it until cancelTimerJob.
		/// Recording under _id overwrites any entry already present, so callers cancel first, as
		/// restartTimerJob does.
		/// </summary>
		private void createTimerJob(Entity entity, float time)
		{
			var blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			var job = Core.gameplayProcessor.queueJob((int) (time), () => { 
				doActions(entity, null);
				if (!myTimerRepeatable) {
					removeTimer(blackboard, _id);
				}
			}, "actions", myTimerRepeatable, 0);
			addTimer(blackboard, _id, job);
		}

		/// <summary>
		/// Does nothing when no timer is recorded. Otherwise it cancels the job and drops its
		/// entry.
		/// </summary>
		public void cancelTimerJob(Entity entity)
		{
			var blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			var myTimerJob = getTimer(blackboard, _id);
			if (myTimerJob != null) {
				Core.gameplayProcessor.cancelJob(myTimerJob);
				removeTimer(blackboard, _id);
			}
		}

		/// <summary>
		/// Passes this feature to the descriptor component; it is the same key that every
		/// addUnbinder call in bind used.
		/// </summary>
		public virtual void unbind(Entity entity)
		{
			var gameObjectDescriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
			gameObjectDescriptorComponent.unbind(this);
		}
		
		/// <summary>
		/// The map lives on the entity's blackboard under "feature_timerJob" and is created on
		/// first use, so several features can each record one job per entity.
		/// </summary>
		private void addTimer(BlackboardComponent blackboardComponent, int id, FunctionJob job)
		{
			var map = blackboardComponent.myBlackboard[str_feature_timerJob] as HashMap<int, FunctionJob>;
			if (map == null) {
				map = new HashMap<int, FunctionJob>();
				blackboardComponent.myBlackboard[str_feature_timerJob] = map;
			}

			map[id] = job;
		}

		/// <summary>
		/// Deletes the whole map once it is empty, so the blackboard holds the key only while some
		/// feature has a timer.
		/// </summary>
		private void removeTimer(BlackboardComponent blackboardComponent, int id)
		{
			var map = blackboardComponent.myBlackboard[str_feature_timerJob] as HashMap<int, FunctionJob>;
			if (map != null) {
				map.Remove(id);
				if (map.Count == 0) {
					blackboardComponent.myBlackboard.Remove(str_feature_timerJob);
				}
			}
		}

		/// <summary>
		/// Returns null when the map is absent. For a missing id it returns whatever the map
		/// indexer yields, which callers compare against null.
		/// </summary>
		private FunctionJob getTimer(BlackboardComponent blackboardComponent, int id)
		{
			var map = blackboardComponent.myBlackboard[str_feature_timerJob] as HashMap<int, FunctionJob>;
			if (map != null) {
				return map[id];
			}

			return null;
		}
	}
}
