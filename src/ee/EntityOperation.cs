/*
 * Record of an entity operation: its kind plus either one entity or a list of entities.
 */
using ni.algo.collection;

namespace ni.ee {
	public class EntityOperation {
		public enum Type {
			Add = 0x00,
			Remove = 0x01,
			RemoveAll = 0x02,
		}

		public Type myType;
		public Entity myEntity;
		public AutoArray<Entity> myEntities;

		public EntityOperation() {}
	}
}
