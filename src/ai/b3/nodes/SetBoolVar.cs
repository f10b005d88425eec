/*
 * Leaf that writes a fixed flag value to the blackboard and succeeds; writing false removes the
 * name, so it then reads as unset.
 */
using ni.ee;

using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class SetBoolVar:Node {


		private Str myName;
		private bool myValue;

		public SetBoolVar(Str name, bool value):base("SetBoolVar") {
			myName = name;
			myValue = value;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			blackboard.setBoolVar(myName, myValue);
			return NodeResult.Success;
		}
	}
}
