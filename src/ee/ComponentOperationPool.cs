/*
 * Pools ComponentOperation instances, passing 1 << 8 (256) and itself as creator to _init with
 * null as the last handler. getAllocatorName returns null, not an empty name.
 */
using ni.algo.cache;

namespace ni.ee {
    public class ComponentOperationPool : ObjectsPool, ICreator, IDisposer {
        public ComponentOperationPool() {
            _init(string.Empty, 1 << 8, 
                this,
                null);
        }

        public object create(string allocator) { return new ComponentOperation(); }

        public object create() { return new ComponentOperation(); }

        public string getAllocatorName() { return null; }
    }
}
