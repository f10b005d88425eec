using System;
using System.Collections.Generic;

namespace ni.algo.collection
{
	/// <summary>
	/// A growable array: reads past the end give default(T), and writes past the end grow the array
	/// and the size. Removal keeps the order of the remaining elements.
	/// </summary>
	public class AutoArray<T>
	{
		private T[] myData;
		private int mySize;

		public AutoArray(int capacity)
		{
			myData = new T[capacity];
		}

		public T this[int index]
		{
			get { return get(index); }
			set { set(index, value); }
		}

		public int size()
		{
			return mySize;
		}

		public bool isEmpty()
		{
			return mySize == 0;
		}

		public int getCapacity()
		{
			return myData.Length;
		}

		public bool isIndexWithinBounds(int index)
		{
			return index < myData.Length;
		}

		/// <summary>
		/// The backing array; only the first size() slots hold elements.
		/// </summary>
		public T[] getData()
		{
			return myData;
		}

		public T get(int index)
		{
			if (index < 0 || index >= myData.Length)
			{
				return default(T);
			}
			return myData[index];
		}

		public void set(int index, T value)
		{
			if (index >= myData.Length)
			{
				grow(index + 1);
			}
			myData[index] = value;
			if (index >= mySize)
			{
				mySize = index + 1;
			}
		}

		public void add(T value)
		{
			set(mySize, value);
		}

		public T removeByIndex(int index)
		{
			T removed = myData[index];
			mySize--;
			Array.Copy(myData, index + 1, myData, index, mySize - index);
			myData[mySize] = default(T);
			return removed;
		}

		/// <summary>
		/// Removes the first element equal to value; false when there is none.
		/// </summary>
		public bool removeByValue(T value)
		{
			for (int i = 0; i < mySize; i++)
			{
				if (EqualityComparer<T>.Default.Equals(myData[i], value))
				{
					removeByIndex(i);
					return true;
				}
			}
			return false;
		}

		/// <summary>A copy of the elements as a list.</summary>
		public List<T> asList()
		{
			List<T> list = new List<T>(mySize);
			for (int i = 0; i < mySize; i++)
			{
				list.Add(myData[i]);
			}
			return list;
		}

		public void clear()
		{
			Array.Clear(myData, 0, mySize);
			mySize = 0;
		}

		private void grow(int minCapacity)
		{
			Array.Resize(ref myData, Math.Max(minCapacity, myData.Length * 2));
		}
	}
}
