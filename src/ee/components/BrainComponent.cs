/*
 * Entity component holding a behaviour-tree Blackboard for its entity; it defines no reset.
 */
using ni.ai.b3;

namespace ni.ee.components {
    public class BrainComponent : EntityComponent {
        public static int index = ComponentType.getFor(typeof(BrainComponent)).getIndex();

        //
        // Public.
        //

        public Blackboard myBrain;
    }
}
