/*
 * Holds one process-wide LookupTable of behaviour tree roots keyed by Str, with static helpers
 * that register and fetch them.
 */
using UnityEngine;

using ni.ee;
using ni.ee.components;

using ni.utils.str;

namespace ni.ai.b3 {
	public static class AIEngine {

		public static LookupTable myLookupTable = new LookupTable();


		public static void addBTree(Str key, Node root) {
			myLookupTable.addBTree (key, root);
		}	

		public static Node getBTree(Str key) {
			return myLookupTable.get(key);
		}
	}
}
