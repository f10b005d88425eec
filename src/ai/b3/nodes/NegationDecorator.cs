/*
 * Decorator that swaps its child's Success and Failure and passes any other result, such as
 * Running, through unchanged; the child runs on this node's own stack entry.
 */
using ni.ee;

namespace ni.ai.b3.nodes {
	public class NegationDecorator:Node {

		private Node myNode;

		public NegationDecorator(Node node):base ("NegationDecorator") {

			myNode = node;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {

			NodeResult result = myNode.doJob (entity, blackboard, childResult);
			if (result == NodeResult.Success) {
				return NodeResult.Failure;
			} else if (result == NodeResult.Failure) {
				return NodeResult.Success;
			} 

			return result;

		}


	}
}
