/*
 * Leaf that makes the tree registered under myB3Name the blackboard's root; setRootTask
 * invalidates the running tree, so the new root starts on a later tick.
 */
using ni.ee;

using ni.utils.debug;
using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class SetB3:Node {

		private ILookupTable myTable;
		private Str myB3Name;

		public SetB3(ILookupTable table, Str b3Name):base("SetB3") {
			myTable = table;
			myB3Name = b3Name;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {

			Node node = myTable.get (myB3Name);
			Guard.NullLocalVariable (node, "Cannot find B3: " + myB3Name);
			blackboard.setRootTask (node);

			return NodeResult.Success;
		}
	}
}
