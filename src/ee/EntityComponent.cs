/*
 * Base component class whose two reset methods are empty overridable hooks.
 */
namespace ni.ee {
	public class EntityComponent {
        public EntityComponent() {}

        public virtual void _sys_reset() {}

        public virtual void reset() {}
    }
}
