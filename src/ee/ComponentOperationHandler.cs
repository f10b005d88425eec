using System.Collections.Generic;

namespace ni.ee {
	/// <summary>
	/// Set on every entity in an engine. A component added to or removed from such an entity
	/// changes its groups at once, or, while the engine is updating, when the running system is
	/// done, so systems never see a group change under them.
	/// </summary>
	public class ComponentOperationHandler {
		private EntityEngine myEngine;
		private ComponentOperationPool myPool = new ComponentOperationPool();
		private List<ComponentOperation> myOperations = new List<ComponentOperation>();

		public ComponentOperationHandler(EntityEngine engine) {
			myEngine = engine;
		}

		public void add(Entity entity) {
			if (myEngine.isUpdating()) {
				ComponentOperation operation = (ComponentOperation)myPool.alloc();
				operation.makeAdd(entity);
				myOperations.Add(operation);
			} else {
				entity.notifyComponentAdded();
			}
		}

		public void remove(Entity entity) {
			if (myEngine.isUpdating()) {
				ComponentOperation operation = (ComponentOperation)myPool.alloc();
				operation.makeRemove(entity);
				myOperations.Add(operation);
			} else {
				entity.notifyComponentRemoved();
			}
		}

		public bool hasOperationsToProcess() {
			return myOperations.Count > 0;
		}

		public void processOperations() {
			// Indexed, because a notification may queue further operations.
			for (int i = 0; i < myOperations.Count; i++) {
				ComponentOperation operation = myOperations[i];
				if (operation.type == ComponentOperation.Type.Add) {
					operation.entity.notifyComponentAdded();
				} else {
					operation.entity.notifyComponentRemoved();
				}
				operation.reset();
				myPool.dispose(operation);
			}
			myOperations.Clear();
		}
	}
}
