/*
 * Decorator that runs its optional content to completion and then reports Success whatever the
 * content returned; with no content it succeeds at once.
 */
using ni.ee;

namespace ni.ai.b3.nodes {
	public class AlwaysSuccess:Node {

		private Node myContent;

		public AlwaysSuccess(Node node = null):base ("AlwaysSuccess") {
			myContent = node;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {

			// On a resumed call the content has already finished, so it is not run again.
			if (myContent != null && childResult == NodeResult.Running) {
				blackboard.pushStackEntry(myContent);
				childResult = myContent.doJob (entity, blackboard);
				if (childResult == NodeResult.Running) {
					return NodeResult.Running;
				}
				blackboard.popStackEntry(myContent);
			
			} 
			return NodeResult.Success;
		}
	}
}
