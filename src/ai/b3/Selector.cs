/*
 * Composite that tries its children in order and succeeds with the first child that succeeds; it
 * fails if every child fails, so an empty list fails. The index of the child being tried lives in
 * the stack entry's myInt, and se.myNodes refers to the same list as getNodes. A child that
 * returns Running is resumed later, and its final result arrives as childResult on the next call.
 */
using System.Collections.Generic;

using ni.ee;



namespace ni.ai.b3 {
	public class Selector:NodeCollection {
		

		public Selector(string name):base(name) {
		}

		public Selector(string name, Node[] nodes):base(name, nodes) {
		}

		public Selector(string name, List<Node> nodes):base(name, nodes) {
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {

			Blackboard.StackEntry se = blackboard.getCurrentNode();
			if (se.myNodes == null) {
				se.myNodes = getNodes();
				se.myInt = 0;
			} 

			if (childResult == NodeResult.Success) {
				return NodeResult.Success;
			} else if (childResult == NodeResult.Failure) {
				// The resumed child failed, so the loop starts at the next child.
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

				if (result == NodeResult.Success) {
					blackboard.popStackEntry(node);
					return NodeResult.Success;
				} else {
					blackboard.popStackEntry(node);
				}

			}

			return NodeResult.Failure;


		}

	}
}
