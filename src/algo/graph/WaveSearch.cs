using System.Collections.Generic;

namespace ni.algo.graph
{
	/// <summary>
	/// Cheapest path search: a wave spreads from the start node, and entering a node costs what
	/// the cost delegate gives for its value. The nodes keep the search state, so the graph's node
	/// states must be cleared before each search.
	/// </summary>
	public static class WaveSearch<T>
	{
		public delegate int CostDelegate(T value);

		/// <summary>
		/// The nodes from start to finish, both included; null when finish cannot be reached.
		/// </summary>
		public static List<Node<T>> findPath(Node<T> start, Node<T> finish, CostDelegate cost)
		{
			PriorityQueue<Node<T>, int> wave = new PriorityQueue<Node<T>, int>();
			start.myWeight = 0;
			start.myFrom = null;
			wave.Enqueue(start, 0);
			Node<T> node;
			int weight;
			while (wave.TryDequeue(out node, out weight))
			{
				if (node == finish)
				{
					break;
				}
				// A node queued again with a lower weight leaves its older entry behind.
				if (weight > node.myWeight)
				{
					continue;
				}
				List<Node<T>> links = node.getLinks();
				for (int i = 0; i < links.Count; i++)
				{
					Node<T> next = links[i];
					int nextWeight = weight + cost(next.getValue());
					if (next != start && (next.myWeight < 0 || nextWeight < next.myWeight))
					{
						next.myWeight = nextWeight;
						next.myFrom = node;
						wave.Enqueue(next, nextWeight);
					}
				}
			}
			if (finish.myWeight < 0)
			{
				return null;
			}
			List<Node<T>> path = new List<Node<T>>();
			for (node = finish; node != null; node = node.myFrom)
			{
				path.Add(node);
			}
			path.Reverse();
			return path;
		}
	}
}
