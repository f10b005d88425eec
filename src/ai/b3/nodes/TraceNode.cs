/*
 * Leaf that writes its fixed message to the Unity debug log on each call and then reports Success.
 */
using ni.ee;

namespace ni.ai.b3.nodes {
	public class TraceNode:Node {

		private string myText;

		public TraceNode (string message):base("TraceNode") {
        
			myText = message;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
         UnityEngine.Debug.Log(myText);
			return NodeResult.Success;
		}
	}
}
