using System.Collections.Generic;

namespace ni.algo.cache
{
	/// <summary>
	/// A pool of reusable objects. alloc takes a free object, or has the creator make one, and lets
	/// the allocator prepare it; dispose lets the disposer clean the object up and keeps it for the
	/// next alloc.
	/// </summary>
	public class ObjectsPool
	{
		private Stack<object> myFree;
		private ICreator myCreator;
		private IAllocator myAllocator;
		private IDisposer myDisposer;

		/// <summary>
		/// The name only labels the pool. initialSize is the room kept for free objects; none is made
		/// before the first alloc.
		/// </summary>
		protected void _init(string name, int initialSize, ICreator creator, IAllocator allocator, IDisposer disposer = null)
		{
			myFree = new Stack<object>(initialSize);
			myCreator = creator;
			myAllocator = allocator;
			myDisposer = disposer;
		}

		public object alloc()
		{
			object element = myFree.Count > 0 ? myFree.Pop() : myCreator.create();
			if (myAllocator != null)
			{
				myAllocator.allocate(element);
			}
			return element;
		}

		public void dispose(object obj)
		{
			if (myDisposer != null)
			{
				myDisposer.dispose(obj);
			}
			myFree.Push(obj);
		}
	}
}
