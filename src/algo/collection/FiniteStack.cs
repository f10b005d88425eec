using System.Collections.Generic;

namespace ni.algo.collection
{
	/// <summary>
	/// A stack that holds at most its capacity: pushing onto a full stack drops the oldest element.
	/// pop and peek give default(T) (null) when the stack is empty.
	/// </summary>
	public class FiniteStack<T>
	{
		private readonly List<T> myItems = new List<T>();
		private readonly uint myCapacity;

		public FiniteStack(uint capacity)
		{
			myCapacity = capacity;
		}

		public int Count
		{
			get { return myItems.Count; }
		}

		public void push(T item)
		{
			myItems.Add(item);
			if ((uint)myItems.Count > myCapacity)
			{
				myItems.RemoveAt(0);
			}
		}

		public T pop()
		{
			if (myItems.Count == 0)
			{
				return default(T);
			}
			T item = myItems[myItems.Count - 1];
			myItems.RemoveAt(myItems.Count - 1);
			return item;
		}

		public T peek()
		{
			return myItems.Count == 0 ? default(T) : myItems[myItems.Count - 1];
		}

		/// <summary>
		/// The element below the top, or default(T) when there are fewer than two.
		/// </summary>
		public T peekPrev()
		{
			return myItems.Count < 2 ? default(T) : myItems[myItems.Count - 2];
		}
	}
}
