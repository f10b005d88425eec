/*
 * Leaf that sends its fixed signal string to the blackboard's signal delegate, if one is set, and
 * then succeeds.
 */
using ni.ee;

using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class SignalActor:Node {

		private string mySignal;

		public SignalActor(string signal) :base("SignalActor") {

			mySignal = signal;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			blackboard.fireSignal (mySignal);
			return NodeResult.Success;
		}
	}
}
