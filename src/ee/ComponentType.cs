using System;
using System.Collections.Generic;
using ni.utils.bits;

namespace ni.ee {
	/// <summary>
	/// Gives every component class a dense index, assigned on its first request. Entities store
	/// their components and component bits by this index.
	/// </summary>
	public class ComponentType {
		private static Dictionary<Type, ComponentType> myTypes = new Dictionary<Type, ComponentType>();

		private int myIndex;

		private ComponentType(int index) {
			myIndex = index;
		}

		public int getIndex() {
			return myIndex;
		}

		public static ComponentType getFor(Type componentType) {
			ComponentType type;
			if (!myTypes.TryGetValue(componentType, out type)) {
				type = new ComponentType(myTypes.Count);
				myTypes.Add(componentType, type);
			}
			return type;
		}

		public static int getIndexFor(Type componentType) {
			return getFor(componentType).getIndex();
		}

		/// <summary>
		/// The bits of the given component classes, as a group matches them against an entity.
		/// </summary>
		public static Bits getBitsFor(Type[] componentTypes) {
			Bits bits = new Bits();
			for (int i = 0; i < componentTypes.Length; i++) {
				bits.set(getIndexFor(componentTypes[i]));
			}
			return bits;
		}
	}
}
