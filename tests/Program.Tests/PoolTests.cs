/*
 * Checks that BitsPool hands a disposed Bits object back on the next alloc with its set bits
 * cleared, and that a further alloc while that object is still out returns a different object.
 */
using ni.ee;
using ni.utils.bits;
using Xunit;

namespace Program.Tests
{
	public class PoolTests
	{
		[Fact]
		public void bitsComeBackFromThePoolCleared()
		{
			BitsPool pool = new BitsPool();
			Bits bits = (Bits)pool.alloc();
			bits.set(3);
			bits.set(200);
			pool.dispose(bits);

			Bits again = (Bits)pool.alloc();
			Assert.Same(bits, again);
			Assert.True(again.isEmpty());
			Assert.NotSame(again, pool.alloc());
		}
	}
}
