/*
 * Composite that runs a condition node, then runs the then node on Success or the else node on any
 * other result, and reports Success once the chosen branch finishes. Progress is kept in the
 * current stack entry's myNode, so a call interrupted by Running resumes correctly.
 */
using ni.ee;

namespace ni.ai.b3 {
	public class IfThenElse:NodeCollection {

		private Node myCondition;
		private Node myThen;
		private Node myElse;


		public IfThenElse(Node aCondition, Node aThen, Node anElse, Node result):base("IfThenElse") {
			myCondition = aCondition;
			myThen = aThen;
			myElse = anElse;

		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {

			// se.myNode records which child has already been started, so a resumed tick
			// does not run it twice.
			Blackboard.StackEntry se = blackboard.getCurrentNode();
			// This is a resumed call carrying a finished child's result. If that child was the
			// then or else branch, the whole node has finished.
			if (childResult != NodeResult.Running && se.myNode != myCondition) {
				return NodeResult.Success;
			}


			// First call: myNode records the condition, so a later resume treats the incoming
			// result as the condition's.
			if (se.myNode == null) {
				blackboard.pushStackEntry(myCondition);
				childResult = myCondition.doJob (entity, blackboard);
				se.myNode = myCondition;
				if (childResult == NodeResult.Running) {
					return NodeResult.Running;
				}

				blackboard.popStackEntry(myCondition);
			}


			if (se.myNode != null) {
				if (childResult == NodeResult.Success) {
					se.myNode = myThen;
					blackboard.pushStackEntry(myThen);
					childResult = myThen.doJob (entity, blackboard);
					if (childResult == NodeResult.Running) {
						return NodeResult.Running;
					}

					blackboard.popStackEntry(myThen);
				} else {
					se.myNode = myElse;
					blackboard.pushStackEntry(myElse);
					childResult = myElse.doJob (entity, blackboard);
					if (childResult == NodeResult.Running) {
						return NodeResult.Running;
					}

					blackboard.popStackEntry(myElse);
				}
			}
			return NodeResult.Success;

				
			
		}
	}
}
