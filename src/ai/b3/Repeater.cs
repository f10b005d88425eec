/*
 * Decorator that runs its content until it has finished myCount times, counting finished runs in
 * the current stack entry's myInt.
 */
using ni.ee;

namespace ni.ai.b3 {
	public class Repeater:Node {

		private Node myContent;
		private int myCount;

		public Repeater(Node content, int count):base ("Repeater") {
			myContent = content;
			myCount = count;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {

			Blackboard.StackEntry se = blackboard.getCurrentNode();
			NodeResult result = childResult;
			if (childResult == NodeResult.Running) {
				blackboard.pushStackEntry(myContent);
				result = myContent.doJob(entity, blackboard, NodeResult.Running);
			}
			// A count of -1 makes the node report Running whatever the content returned.
			if (myCount == -1) {
				return NodeResult.Running;
			}
			if (result != NodeResult.Running) {
				se.myInt ++;
				// On a resumed call, _think has already popped the content, so the pop here
				// happens only when the content finished within this call.
				if (childResult == NodeResult.Running) {
					blackboard.popStackEntry(myContent);
				}
			}

			if (se.myInt == myCount) {
				return NodeResult.Success;
			} else {
				return NodeResult.Running;
			}



		}
	}
}
