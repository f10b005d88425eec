/*
 * Leaf that returns Running myCount times, keeping the tally in the stack entry's myInt, and then
 * returns Success; a count of 2 gives Running, Running, Success.
 */
using ni.ee;

namespace ni.ai.b3.nodes {
	public class Counter:Node {

		private int myCount;

		public Counter (int count):base ("Counter") {
			myCount = count;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			Blackboard.StackEntry se = blackboard.getCurrentNode();
			if (se.myInt < myCount) {
				se.myInt ++;
				return NodeResult.Running;
			} else {
				return NodeResult.Success;
			}
		}


	}
}
