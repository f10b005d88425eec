using System.Collections;
using System.Collections.Generic;

namespace ni.algo.tree
{
	/// <summary>
	/// An ordered set of keys, kept in a red-black tree (SortedSet). Keys are ordered by the given
	/// comparer, or by their IComparable. Keys that compare equal are one key: inserting one again
	/// does nothing, and deleting a key that is not there does nothing.
	/// </summary>
	public class RedBlackTree
	{
		private readonly SortedSet<object> myKeys;

		public RedBlackTree() : this(Comparer.Default)
		{
		}

		public RedBlackTree(IComparer comparer)
		{
			myKeys = new SortedSet<object>(Comparer<object>.Create(comparer.Compare));
		}

		public int Count
		{
			get { return myKeys.Count; }
		}

		public void Clear()
		{
			myKeys.Clear();
		}

		/// <summary>
		/// The node of the least key, or null when the tree is empty.
		/// </summary>
		public RBNode GetMinimumNode()
		{
			return myKeys.Count == 0 ? null : new RBNode(myKeys.Min);
		}

		public void RB_Insert(object key)
		{
			myKeys.Add(key);
		}

		public void RB_Delete(RBNode node)
		{
			myKeys.Remove(node.Key);
		}

		public void RB_Delete(object key)
		{
			myKeys.Remove(key);
		}
	}
}
