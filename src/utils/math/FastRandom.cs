using UnityEngine;

namespace ni.utils.math {
	/// <summary>
	/// Fast xorshift random generator producing non-negative 31 bit pseudo randoms
	/// </summary>
	public class FastRandom {
		
		//Pseudorandom number generator
		//The representation of the current state of the generator.
		private uint x, y, z, w;
		
		/// <summary>
		/// Equals 1/2^31, so getNextFloat scales a 31-bit result from getNextInt into the unit
		/// range.
		/// </summary>
		private const float REAL_UNIT_INT = 1.0f/(int.MaxValue+1.0f);
		
		/// <summary>
		/// Initializes a new instance of the FastRandom class.
		/// </summary>
		public FastRandom() {
			// Seeded from the tick count, so two instances created within the same tick produce
			// the same sequence.
			setSeed(System.Environment.TickCount);
		}
		
		/// <summary>
		/// Generates a non-negative 31-bit pseudorandom number.
		/// </summary>
		public int getNextInt() {
			uint t;
			t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			
			//Parameterized XORShift using triple (19,11,8)
			w = w ^ (w >> 19) ^ (t ^ (t >> 8));
			// Masking off the sign bit keeps the result within 0..int.MaxValue.
			return (int.MaxValue & (int)w);
		}
		
		public float getNextFloat() {
			return REAL_UNIT_INT * getNextInt();
		}
		
		/// <summary>
		/// Sets the seed.
		/// </summary>
		/// <param name='seed'>
		/// Seed
		/// </param>
		public void setSeed(int seed) {
			// Only x depends on the seed; y, z and w restart from the same fixed values on every
			// reseed, so equal seeds always give equal sequences.
			x = (uint)((seed * 1431655781) + (seed * 1183186591) + (seed * 622729787) + (seed * 338294347));
			y = 842502087;
			z = 3579807591;
			w = 273326509;
		}
	}
}
