namespace ni.ee {
	/// <summary>
	/// Told when an entity joins or leaves the group it was registered for with
	/// EntityEngine.addEntityListener.
	/// </summary>
	public interface EntityListener {
		void entityAdded(Entity entity);

		void entityRemoved(Entity entity);
	}
}
