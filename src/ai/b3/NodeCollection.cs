/*
 * Base class for composite nodes, holding an ordered child list that subclasses read through
 * getNodes.
 */
using System.Collections.Generic;

using ni.ee;

namespace ni.ai.b3 {
	public abstract class NodeCollection:Node {

		private List<Node> myNodes;

		public NodeCollection(string name):base(name) {
			myNodes = new List<Node>();
		}

		public NodeCollection(string name, Node[] nodes):base(name) {
			myNodes = new List<Node>(nodes);
		}

		public NodeCollection(string name, List<Node> nodes):base(name) {
			// The caller's list is kept by reference, so the caller's later changes show up here;
			// the array constructor copies its input instead.
			myNodes = nodes;
		}

		protected List<Node> getNodes() {
			return myNodes;
		}

		public void addNode(Node node) {
			myNodes.Add(node);
		}

		public void removeNode(Node node) {
			myNodes.Remove(node);
		}

	}
}
