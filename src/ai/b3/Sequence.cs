/*
 * Composite that runs its children in order, failing as soon as one fails and succeeding once all
 * succeed, so an empty list succeeds. The index of the current child is kept in the stack entry's
 * myInt. A child that returns Running is resumed on a later tick, and its final result comes back
 * here as childResult.
 */
using System.Collections.Generic;

using ni.ee;

namespace ni.ai.b3 {
	public class Sequence:NodeCollection {

		public Sequence(string name):base(name) {
		}

		public Sequence(string name, Node[] nodes):base(name, nodes) {
		}

		public Sequence(string name, List<Node> nodes):base(name, nodes) {
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {

			Blackboard.StackEntry se = blackboard.getCurrentNode();
			if (se.myNodes == null) {
				se.myNodes = getNodes();
				se.myInt = 0;
			}

			if (childResult == NodeResult.Failure) {
				return NodeResult.Failure;
			} else if (childResult == NodeResult.Success) {
				// The resumed child succeeded, so the loop continues with the next child.
				se.myInt ++;
			}

			List<Node> nodes = se.myNodes;

			for (var i = se.myInt; i < nodes.Count; i++) {
				se.myInt = i;
				Node node = nodes[i];

				blackboard.pushStackEntry(node);

				NodeResult result = node.doJob (entity, blackboard);


				if (result == NodeResult.Running) {
					return NodeResult.Running;
				} 

				if (result == NodeResult.Failure) {
					blackboard.popStackEntry(node);
					return NodeResult.Failure;
				} else {
					blackboard.popStackEntry(node);
				}

			}

			return NodeResult.Success;


		}

	}
}
