/*
 * Condition leaf that gives Success if the named blackboard flag is set and Failure otherwise,
 * including when the flag was never set.
 */
using ni.ee;

using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class IfBoolVar:Node {

		private Str myName;

		public IfBoolVar(Str name):base ("IfBoolVar") {
			myName = name;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			if (blackboard.getBoolVar(myName)) {
				return NodeResult.Success;
			}
			return NodeResult.Failure;

		}
	}
}
