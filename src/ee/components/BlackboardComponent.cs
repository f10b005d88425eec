/*
 * Entity component holding a key–value store keyed by Str. Nodes keep flags, numbers, progress
 * bars and features in it, and _sys_reset empties it so the component starts blank.
 */
using ni.algo.collection;
using ni.utils.str;

namespace ni.ee.components {
    public class BlackboardComponent : EntityComponent {
        /// <summary>
        /// Slot for this component type, looked up once and passed to getComponent.
        /// </summary>
        public static int index = ComponentType.getFor(typeof(BlackboardComponent)).getIndex();

        //
        // Public.
        //

        public HashMap<Str, object> myBlackboard = new HashMap<Str, object>();

        //
        // EntityComponent implementation.
        //

        public override void _sys_reset() {
            myBlackboard.Clear();
        }
    }
}
