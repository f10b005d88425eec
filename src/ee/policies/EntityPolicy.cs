/*
 * Abstract strategy with a single apply method that acts on an entity.
 */
namespace ni.ee.policies {
	public abstract class EntityPolicy {
		public abstract void apply ( Entity entity );
	}
}
