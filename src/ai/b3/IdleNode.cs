/*
 * Leaf node that does nothing and reports Success on every call.
 */
using ni.ee;

namespace ni.ai.b3 {
	public class IdleNode:Node {

		public IdleNode():base("IdleNode") {

		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			return NodeResult.Success;
		}
	}
}
