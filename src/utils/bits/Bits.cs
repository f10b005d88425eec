using System;

namespace ni.utils.bits
{
	/// <summary>
	/// A growable set of bits, as libGDX's Bits: an index past the end reads as clear, and setting
	/// one grows the set.
	/// </summary>
	public class Bits
	{
		private ulong[] myBits = new ulong[1];

		public bool get(int index)
		{
			int word = index >> 6;
			return word < myBits.Length && (myBits[word] & (1UL << (index & 63))) != 0;
		}

		public void set(int index)
		{
			int word = index >> 6;
			if (word >= myBits.Length)
			{
				Array.Resize(ref myBits, word + 1);
			}
			myBits[word] |= 1UL << (index & 63);
		}

		public void clear(int index)
		{
			int word = index >> 6;
			if (word < myBits.Length)
			{
				myBits[word] &= ~(1UL << (index & 63));
			}
		}

		public void clear()
		{
			Array.Clear(myBits, 0, myBits.Length);
		}

		public bool isEmpty()
		{
			for (int i = 0; i < myBits.Length; i++)
			{
				if (myBits[i] != 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The index of the first set bit at or after fromIndex, or -1 when there is none.
		/// </summary>
		public int nextSetBit(int fromIndex)
		{
			for (int word = fromIndex >> 6; word < myBits.Length; word++)
			{
				ulong bits = myBits[word];
				if (word == fromIndex >> 6)
				{
					bits &= ~0UL << (fromIndex & 63);
				}
				if (bits != 0)
				{
					return (word << 6) + System.Numerics.BitOperations.TrailingZeroCount(bits);
				}
			}
			return -1;
		}

		/// <summary>
		/// Whether every bit set in other is set here.
		/// </summary>
		public bool containsAll(Bits other)
		{
			for (int i = 0; i < other.myBits.Length; i++)
			{
				ulong mine = i < myBits.Length ? myBits[i] : 0;
				if ((other.myBits[i] & ~mine) != 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Whether any bit is set in both.
		/// </summary>
		public bool intersects(Bits other)
		{
			int n = Math.Min(myBits.Length, other.myBits.Length);
			for (int i = 0; i < n; i++)
			{
				if ((myBits[i] & other.myBits[i]) != 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
