namespace ni.algo.tree
{
	/// <summary>
	/// A key held in a <see cref="RedBlackTree"/>.
	/// </summary>
	public class RBNode
	{
		public object Key { get; private set; }

		public RBNode(object key)
		{
			Key = key;
		}
	}
}
