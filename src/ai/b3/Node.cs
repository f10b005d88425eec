/*
 * Abstract base for every behaviour tree node: a debug name plus doJob, whose NodeResult tells the
 * caller whether the node has finished.
 */
using ni.llc;
using ni.ee;

namespace ni.ai.b3 {
	public abstract class Node {

		private string myName;

		public abstract NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running);

		public Node(string name) {
			myName = name;
		}

		public string getName() {
			return myName;
		}

	}
}
