/*
 * Leaf that stays Running until a real-time deadline passes; the deadline is stored in the stack
 * entry's myFloat on the first call.
 */
using ni.time;
using ni.ee;

namespace ni.ai.b3.nodes {
	public class Delay:Node {

		private float myDelay;

		public Delay(int millisecs):base("Delay") {
			// Milliseconds become seconds, so 1500 becomes 1.5f.
			myDelay = millisecs / 1000f;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			
			Blackboard.StackEntry se = blackboard.getCurrentNode();
			if (se.myFloat == 0) {
				se.myFloat = TimeManager.getRealtimeSinceStartup (true) + myDelay;
			}

			if (TimeManager.getRealtimeSinceStartup(true) < se.myFloat) {
				return NodeResult.Running;
			}

			return NodeResult.Success;
		}
	}
}
