/*
 * Leaf that looks up a tree by key on every call and runs it in place, on the caller's stack entry
 * and with the caller's childResult; an unknown key gives Failure.
 */
using ni.ee;

using ni.utils.str;

namespace ni.ai.b3 {
	public class LookupNode:Node {
		private ILookupTable myLookupTable;
		private Str myKey;

		public LookupNode(ILookupTable lookupTable, Str key):base("LookupNode") {
			myLookupTable = lookupTable;
			myKey = key;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {

			Node node = myLookupTable.get(myKey);
			if (node != null) {
				return node.doJob (entity, blackboard, childResult);
			}

		
			return NodeResult.Failure;

		}



	}
}
