/*
 * Two events that carry the Entity that was added or removed, both derived from AbstractEvent.
 */
using ni.events;

namespace ni.ee {
	public class EntityAddedEvent : AbstractEvent {
		public Entity myEntity;

		public EntityAddedEvent ( Entity entity ) { myEntity = entity; }
	}

	public class EntityRemovedEvent : AbstractEvent {
		public Entity myEntity;

		public EntityRemovedEvent ( Entity entity ) { myEntity = entity; }
	}
}
