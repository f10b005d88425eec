/*
 * Records one pending add or remove for an entity. makeAdd and makeRemove set both fields, while
 * reset clears only the entity and keeps the last type.
 */
namespace ni.ee {
    public class ComponentOperation {
        public enum Type {
            Add,
            Remove
        }

        public Type type;
        public Entity entity;

        public void makeAdd(Entity entity) {
            type = Type.Add;
            this.entity = entity;
        }

        public void makeRemove(Entity entity) {
            type = Type.Remove;
            this.entity = entity;
        }

        public void reset() { entity = null; }
    }
}
