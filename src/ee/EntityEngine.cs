using System;
using System.Collections.Generic;
using ni.algo.collection;
using ni.ee.components;
using ni.exceptions;
using ni.utils.bits;

namespace ni.ee {
	/// <summary>
	/// Holds the entities, their groups and the systems that run over them. update runs the systems
	/// by priority; entities added or removed while it runs, and components added or removed from
	/// them, take effect when the running system is done. Outside update they take effect at once.
	/// </summary>
	public class EntityEngine {
		private AutoArray<Entity> myEntities = new AutoArray<Entity>(16);
		private HashSet<Entity> myEntitySet = new HashSet<Entity>();
		private List<EntitySystem> mySystems = new List<EntitySystem>();
		private Dictionary<Group, AutoArray<Entity>> myGroups = new Dictionary<Group, AutoArray<Entity>>();

		private List<EntityListenerData> myListeners = new List<EntityListenerData>();
		private List<Group> myListenerGroups = new List<Group>();
		private BitsPool myBitsPool = new BitsPool();

		private List<EntityOperation> myPendingOperations = new List<EntityOperation>();
		private EntityOperationPool myOperationPool = new EntityOperationPool();
		private ComponentOperationHandler myComponentOperationHandler;

		private bool myUpdating;
		private bool myNotifying;

		public EntityEngine() {
			myComponentOperationHandler = new ComponentOperationHandler(this);
		}

		public bool isUpdating() {
			return myUpdating;
		}

		public virtual Entity createEntity() {
			return new Entity();
		}

		public virtual TComponent createComponent<TComponent>(Type componentType) where TComponent : EntityComponent {
			return (TComponent)Activator.CreateInstance(componentType);
		}

		public TComponent createComponent<TComponent>() where TComponent : EntityComponent {
			return createComponent<TComponent>(typeof(TComponent));
		}

		/// <summary>
		/// Throws when the entity is already in the engine.
		/// </summary>
		public void addEntity(Entity entity) {
			if (myUpdating || myNotifying) {
				EntityOperation operation = (EntityOperation)myOperationPool.alloc();
				operation.myType = EntityOperation.Type.Add;
				operation.myEntity = entity;
				myPendingOperations.Add(operation);
			} else {
				addEntityInternal(entity);
			}
		}

		/// <summary>
		/// An entity not in the engine is ignored.
		/// </summary>
		public void removeEntity(Entity entity) {
			if (myUpdating || myNotifying) {
				if (entity.SCHEDULED_TO_REMOVE) {
					return;
				}
				entity.SCHEDULED_TO_REMOVE = true;
				EntityOperation operation = (EntityOperation)myOperationPool.alloc();
				operation.myType = EntityOperation.Type.Remove;
				operation.myEntity = entity;
				myPendingOperations.Add(operation);
			} else {
				removeEntityNow(entity);
			}
		}

		/// <summary>
		/// Removes every entity of the group.
		/// </summary>
		public void removeAllEntities(Group group) {
			AutoArray<Entity> entities = getEntitiesFor(group);
			if (myUpdating || myNotifying) {
				for (int i = 0; i < entities.size(); i++) {
					entities[i].SCHEDULED_TO_REMOVE = true;
				}
				EntityOperation operation = (EntityOperation)myOperationPool.alloc();
				operation.myType = EntityOperation.Type.RemoveAll;
				operation.myEntities = entities;
				myPendingOperations.Add(operation);
			} else {
				while (entities.size() > 0) {
					removeEntityNow(entities[0]);
				}
			}
		}

		/// <summary>
		/// The entities of the group. The array is live: the engine keeps it current as entities
		/// and components come and go, so it must not be changed by the caller.
		/// </summary>
		public AutoArray<Entity> getEntitiesFor(Group group) {
			AutoArray<Entity> entities;
			if (!myGroups.TryGetValue(group, out entities)) {
				entities = new AutoArray<Entity>(16);
				myGroups.Add(group, entities);
				for (int i = 0; i < myEntities.size(); i++) {
					Entity entity = myEntities[i];
					if (group.matches(entity)) {
						entities.add(entity);
						entity.getGroupBits().set(group.getIndex());
					}
				}
			}
			return entities;
		}

		/// <summary>
		/// A system of the same class already in the engine is replaced.
		/// </summary>
		public T addSystem<T>(T system) where T : EntitySystem {
			EntitySystem old = getSystem(system.GetType());
			if (old != null) {
				removeSystem(old);
			}
			int index = 0;
			while (index < mySystems.Count && mySystems[index].getPriority() <= system.getPriority()) {
				index++;
			}
			mySystems.Insert(index, system);
			system.addedToEngine(this);
			return system;
		}

		public void removeSystem(EntitySystem system) {
			if (mySystems.Remove(system)) {
				system.removedFromEngine(this);
			}
		}

		private EntitySystem getSystem(Type type) {
			for (int i = 0; i < mySystems.Count; i++) {
				if (mySystems[i].GetType() == type) {
					return mySystems[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The listener hears of entities joining and leaving the group; listeners of lower
		/// priority hear first.
		/// </summary>
		public void addEntityListener(Group group, int priority, EntityListener listener) {
			getEntitiesFor(group);
			int index = 0;
			while (index < myListeners.Count && myListeners[index].priority <= priority) {
				index++;
			}
			EntityListenerData data = new EntityListenerData();
			data.priority = priority;
			data.listener = listener;
			myListeners.Insert(index, data);
			myListenerGroups.Insert(index, group);
		}

		/// <summary>
		/// Runs each system whose processing is on. After each one, the component and entity
		/// changes it made are applied, so the next system sees them.
		/// </summary>
		public void update(float deltaTime) {
			myUpdating = true;
			try {
				for (int i = 0; i < mySystems.Count; i++) {
					EntitySystem system = mySystems[i];
					if (system.checkProcessing()) {
						system.update(deltaTime);
					}
					while (myComponentOperationHandler.hasOperationsToProcess() || myPendingOperations.Count > 0) {
						myComponentOperationHandler.processOperations();
						processPendingOperations();
					}
				}
			} finally {
				myUpdating = false;
			}
		}

		/// <summary>
		/// Takes the entity out of its groups, and out of the name and label indexes, which list the
		/// entities in the engine, and stops following its components. The handler is cleared before
		/// an overriding engine recycles the entity, so the recycling's component removals do not
		/// come back here.
		/// </summary>
		protected virtual void removeEntityInternal(Entity entity) {
			updateGroupMembership(entity);
			NameComponent name = entity.getComponent<NameComponent>(NameComponent.index);
			if (name != null) {
				NameComponent.removeEntity(name.Name, entity);
			}
			if (entity.getComponent<LabelComponent>(LabelComponent.index) != null) {
				LabelComponent.removeEntity(entity);
			}
			entity.onComponentAdded -= onComponentChanged;
			entity.onComponentRemoved -= onComponentChanged;
			entity.componentOperationHandler = null;
			Core.eventRouter.fireEvent(new EntityRemovedEvent(entity));
		}

		private void addEntityInternal(Entity entity) {
			if (!myEntitySet.Add(entity)) {
				throw new IllegalArgumentException("Entity is already registered " + entity);
			}
			myEntities.add(entity);
			entity.onComponentAdded += onComponentChanged;
			entity.onComponentRemoved += onComponentChanged;
			entity.componentOperationHandler = myComponentOperationHandler;
			updateGroupMembership(entity);
		}

		private void removeEntityNow(Entity entity) {
			if (!myEntitySet.Remove(entity)) {
				return;
			}
			entity.SCHEDULED_TO_REMOVE = false;
			entity.IN_REMOVING_PROCESS = true;
			myEntities.removeByValue(entity);
			removeEntityInternal(entity);
			entity.IN_REMOVING_PROCESS = false;
		}

		private void processPendingOperations() {
			// Indexed, because an operation may queue further ones.
			for (int i = 0; i < myPendingOperations.Count; i++) {
				EntityOperation operation = myPendingOperations[i];
				switch (operation.myType) {
					case EntityOperation.Type.Add:
						addEntityInternal(operation.myEntity);
						break;
					case EntityOperation.Type.Remove:
						removeEntityNow(operation.myEntity);
						break;
					case EntityOperation.Type.RemoveAll:
						while (operation.myEntities.size() > 0) {
							removeEntityNow(operation.myEntities[0]);
						}
						break;
				}
				operation.myEntity = null;
				operation.myEntities = null;
				myOperationPool.dispose(operation);
			}
			myPendingOperations.Clear();
		}

		private void onComponentChanged(Entity entity, EntityComponent component) {
			updateGroupMembership(entity);
		}

		/// <summary>
		/// Puts the entity into the groups it now matches and out of the others (out of all while it
		/// is being removed), then tells the listeners of the groups it left and joined. Entities
		/// added or removed by a listener wait for the next update.
		/// </summary>
		private void updateGroupMembership(Entity entity) {
			Bits joined = (Bits)myBitsPool.alloc();
			Bits left = (Bits)myBitsPool.alloc();
			Bits groupBits = entity.getGroupBits();
			foreach (KeyValuePair<Group, AutoArray<Entity>> pair in myGroups) {
				int index = pair.Key.getIndex();
				bool belongs = groupBits.get(index);
				bool matches = !entity.IN_REMOVING_PROCESS && pair.Key.matches(entity);
				if (belongs != matches) {
					if (matches) {
						pair.Value.add(entity);
						groupBits.set(index);
						joined.set(index);
					} else {
						pair.Value.removeByValue(entity);
						groupBits.clear(index);
						left.set(index);
					}
				}
			}

			myNotifying = true;
			try {
				for (int i = 0; i < myListeners.Count; i++) {
					if (left.get(myListenerGroups[i].getIndex())) {
						myListeners[i].listener.entityRemoved(entity);
					}
				}
				for (int i = 0; i < myListeners.Count; i++) {
					if (joined.get(myListenerGroups[i].getIndex())) {
						myListeners[i].listener.entityAdded(entity);
					}
				}
			} finally {
				myNotifying = false;
				myBitsPool.dispose(joined);
				myBitsPool.dispose(left);
			}
		}
	}
}
