using System;
using System.Collections.Generic;
using System.Text;
using ni.utils.bits;

namespace ni.ee {
	/// <summary>
	/// A set of entities picked by their components: an entity belongs when it has all the "all"
	/// components, at least one of the "one" components (if any are given) and none of the
	/// "exclude" components. Groups are built with Group.all(...).one(...).exclude(...).get(), which
	/// returns the same Group for the same component sets, so the engine keeps one live entity
	/// list per group.
	/// </summary>
	public class Group {
		private static Dictionary<string, Group> myGroups = new Dictionary<string, Group>();

		private Bits myAll;
		private Bits myOne;
		private Bits myExclude;
		private int myIndex;

		private Group(Bits all, Bits one, Bits exclude, int index) {
			myAll = all;
			myOne = one;
			myExclude = exclude;
			myIndex = index;
		}

		/// <summary>
		/// Dense index of the group, the bit it sets in an entity's group bits.
		/// </summary>
		public int getIndex() {
			return myIndex;
		}

		public bool matches(Entity entity) {
			Bits componentBits = entity.getComponentBits();
			if (!componentBits.containsAll(myAll)) {
				return false;
			}
			if (!myOne.isEmpty() && !myOne.intersects(componentBits)) {
				return false;
			}
			if (!myExclude.isEmpty() && myExclude.intersects(componentBits)) {
				return false;
			}
			return true;
		}

		public static Builder all(params Type[] componentTypes) { return new Builder().all(componentTypes); }
		public static Builder one(params Type[] componentTypes) { return new Builder().one(componentTypes); }
		public static Builder exclude(params Type[] componentTypes) { return new Builder().exclude(componentTypes); }

		public class Builder {
			private Bits myAll = new Bits();
			private Bits myOne = new Bits();
			private Bits myExclude = new Bits();

			public Builder all(params Type[] componentTypes) {
				myAll = ComponentType.getBitsFor(componentTypes);
				return this;
			}

			public Builder one(params Type[] componentTypes) {
				myOne = ComponentType.getBitsFor(componentTypes);
				return this;
			}

			public Builder exclude(params Type[] componentTypes) {
				myExclude = ComponentType.getBitsFor(componentTypes);
				return this;
			}

			public Group get() {
				string key = "a" + bitsKey(myAll) + "o" + bitsKey(myOne) + "e" + bitsKey(myExclude);
				Group group;
				if (!myGroups.TryGetValue(key, out group)) {
					group = new Group(myAll, myOne, myExclude, myGroups.Count);
					myGroups.Add(key, group);
				}
				return group;
			}

			private static string bitsKey(Bits bits) {
				StringBuilder key = new StringBuilder();
				for (int i = bits.nextSetBit(0); i >= 0; i = bits.nextSetBit(i + 1)) {
					key.Append(i).Append(',');
				}
				return key.ToString();
			}
		}
	}
}
