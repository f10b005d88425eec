/*
 * Pools Bits objects and serves as its own creator and allocator, passing 1 << 8 (256) to _init.
 * create makes a fresh Bits, and allocate clears a pooled Bits so that it keeps no earlier bits.
 */
using ni.algo.cache;
using ni.utils.bits;

namespace ni.ee {
    public class BitsPool : ObjectsPool, ICreator, IAllocator {
        public BitsPool() {
            _init(string.Empty, 1 << 8, this, this);
        }

        public void allocate(object element) {
            Bits bits = (Bits)element;
            bits.clear();
        }

        public object create(string allocator) { return new Bits(); }

        public object create() { return new Bits(); }

        public string getAllocatorName() { return string.Empty; }
    }
}
