namespace ni.ee {
	/// <summary>
	/// Logic run by the engine on each update, in order of priority (lower first; equal priorities
	/// in the order they were added). A system whose processing is off is skipped.
	/// </summary>
	public abstract class EntitySystem {
		private int myPriority;
		private bool myProcessing = true;

		public EntitySystem(int priority = 0) {
			myPriority = priority;
		}

		public int getPriority() {
			return myPriority;
		}

		public virtual void addedToEngine(EntityEngine engine) { }

		public virtual void removedFromEngine(EntityEngine engine) { }

		public virtual void update(float deltaTime) { }

		public virtual bool checkProcessing() {
			return myProcessing;
		}

		public void setProcessing(bool processing) {
			myProcessing = processing;
		}
	}
}
