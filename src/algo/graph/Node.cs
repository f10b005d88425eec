using System.Collections.Generic;

namespace ni.algo.graph
{
	/// <summary>
	/// A graph node holding a value, its links to other nodes, and the state a path search leaves
	/// on it (reached weight and the node it was reached from) until clearState.
	/// </summary>
	public class Node<T>
	{
		private T myValue;
		private List<Node<T>> myLinks = new List<Node<T>>();

		internal int myWeight = -1;
		internal Node<T> myFrom;

		public Node(T value)
		{
			myValue = value;
		}

		public T getValue()
		{
			return myValue;
		}

		/// <summary>
		/// A one-way link; link both nodes for a two-way edge.
		/// </summary>
		public void addLink(Node<T> node)
		{
			myLinks.Add(node);
		}

		public List<Node<T>> getLinks()
		{
			return myLinks;
		}

		public void clearState()
		{
			myWeight = -1;
			myFrom = null;
		}
	}
}
