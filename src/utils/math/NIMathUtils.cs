/*
 * Static helpers for culture-fixed number parsing, parity tests, random numbers, rounding and
 * tolerant float and double comparisons. The static constructor sets up the en-us culture used by
 * every parse, the shared FastRandom and both comparison thresholds before any member runs. Each
 * threshold is found by halving 1 until adding it to a centre value no longer changes that value;
 * equal, notEqual, zero and notZero compare absolute differences against it.
 */
using ni.utils.str;
using System;
using System.Globalization;
using UnityEngine;

namespace ni.utils.math {
	public static class NIMathUtils {
		
		private static CultureInfo _cultureInfo;
		static NIMathUtils ( ) {
			_cultureInfo = new CultureInfo ( "en-us" );
			myRnd = new FastRandom ( );
			updateEpsilon ( );
			updateDEpsilon ( );
		}

		#region parsing
		public static double ParseToDouble ( string value ) {
			// The fixed culture makes "1.5" parse with a dot decimal separator whatever the
			// machine locale is.
			return double.Parse ( value, _cultureInfo );
		}

		public static float ParseToFloat ( this string value ) {
			return ( float )double.Parse ( value, _cultureInfo );
		}

		public static int ParseToInt ( this string value ) {
			// Parses as a double and then casts, truncating toward zero: "3.9" gives 3 and "-3.9"
			// gives -3.
			return ( int )double.Parse ( value, _cultureInfo );
		}

		/// <summary>
		/// Any exception from parsing, such as bad format, makes this return false with result set
		/// to 0.
		/// </summary>
		public static bool TryParse(string value, out double result) {
			try {
				result = double.Parse ( value, _cultureInfo );
				return true;
			} catch (Exception) {
				result = 0;
				return false;
			}
		}
		
		public static bool TryParse(string value, out float result) {
			try {
				result = ( float )double.Parse ( value, _cultureInfo );
				return true;
			} catch (Exception) {
				result = 0;
				return false;
			}
		}
		
		public static bool TryParse(string value, out int result) {
			try {
				result = ( int )double.Parse ( value, _cultureInfo );
				return true;
			} catch (Exception) {
				result = 0;
				return false;
			}
		}
		
		/// <summary>
		/// Accepts "true" or "false" in any letter case; any other text, or text rejected by
		/// StringUtils.isValidString, yields false with a false return.
		/// </summary>
		public static bool TryParse(string value, out bool result) {
			if ( StringUtils.isValidString ( value ) ) {

				if ( value.ToLower ( ) == "true" ) {
					result = true;
					return true;
				}
				
				if ( value.ToLower ( ) == "false" ) {
					result = false;
					return true;
				}
			}

			result = false;
			return false;
		}

		#endregion

		#region integer based
		
		public static bool isEven ( this int number ) {
			return (number & 1) == 0;
		}
		
		public static bool isEven ( this long number ) {
			return ( number & 1 ) == 0;
		}
		
		public static bool isOdd ( this int number ) {
			// Two's complement keeps the low bit right for negatives: -3 & 1 is 1.
			return ( number & 1 ) == 1;
		}
		
		public static bool isOdd ( this long number ) {
			return ( number & 1 ) == 1;
		}

		private static FastRandom myRnd;

		public static int rndInt ( ) {
			return myRnd.getNextInt ( );
		}

		public static float rndFloat ( ) {
			return myRnd.getNextFloat ( );
		}

		#endregion

		/// <summary>
		/// The difference of two Unity uniform values falls in [-1, 1] and clusters around 0.
		/// </summary>
		public static float randomBinomial ( ) {
			return UnityEngine.Random.value - UnityEngine.Random.value;
		}

		public static int randomNormal ( int min, int max ) {
			int range = max - min;
			// getNextInt is non-negative, so the result lies in [min, max): min 5 and max 8 give
			// range 3 and values 5 to 7.
			return min + ( myRnd.getNextInt ( ) % range );
		}

		#region float point based

		public static float truncate2digits ( float value ) {
			// Truncates toward zero: 1.239 becomes 123 and then 1.23, and -1.239 becomes -1.23.
			return ( ( int )( value * 100f ) ) / 100f;
		}

		/// <summary>
		/// Example: 3.14159 with 2 digits becomes 314.159, rounds to 314 and returns 3.14. Digits
		/// above 10 build the multiplier by repeated multiplication by 10, while negative digits
		/// leave it at 1.
		/// </summary>
		public static float roundXdigits ( this float value, int digits ) {

			//almost 0
			value += 0.0000001f;

			float multiplier;

			switch ( digits ) {
				case 0: return Mathf.Round ( value );
				case 1: multiplier = 10.0f; break;
				case 2: multiplier = 100.0f; break;
				case 3: multiplier = 1000.0f; break;
				case 4: multiplier = 10000.0f; break;
				case 5: multiplier = 100000.0f; break;
				case 6: multiplier = 1000000.0f; break;
				case 7: multiplier = 10000000.0f; break;
				case 8: multiplier = 100000000.0f; break;
				case 9: multiplier = 1000000000.0f; break;
				case 10: multiplier = 10000000000.0f; break;
				default:
					multiplier = 1.0f;
					for ( int i = 0; i < digits; i++ ) {
						multiplier *= 10f;
					}
					
					break;
			}
			
			return Mathf.Round ( value * multiplier ) / multiplier;
		}
		
		#region boolean
		
		public static bool equal ( float a, float b ) {
			float t = a - b;
			if ( t < 0f ) {
				t = -t;
			}

			// epsilon is measured around 1 unless updateEpsilon was given another centre.
			return t < epsilon;
		}
		
		public static bool equal ( double a, double b ) {
			double t = a - b;
			if ( t < 0d ) {
				t = -t;
			}

			return t < depsilon;
		}
		
		public static bool notEqual ( float a, float b ) {
			float t = a - b;
			if ( t < 0f ) {
				t = -t;
			}

			return t >= epsilon;
		}

		public static bool notEqual ( double a, double b ) {
			double t = a - b;
			if ( t < 0d ) {
				t = -t;
			}

			return t >= depsilon;
		}
		
		public static bool zero ( float a ) {
			if ( a < 0f ) {
				a = -a;
			}

			return a < epsilon;
		}
		
		public static bool zero ( double a ) {
			if ( a < 0d ) {
				a = -a;
			}

			return a < depsilon;
		}
		
		public static bool notZero ( float a ) {
			if ( a < 0f ) {
				a = -a;
			}

			return a >= epsilon;
		}
		
		public static bool notZero ( double a ) {
			if ( a < 0d ) {
				a = -a;
			}

			return a >= depsilon;
		}

		#endregion
		#endregion

		#region epsilon

		private static float epsilon;
		private static double depsilon;

		/// <summary>
		/// For centre 1 this stops at the first power of two too small to change 1, 2^-24 in single
		/// precision; centre 1024 gives 2^-14, so larger magnitudes get a coarser threshold.
		/// </summary>
		private static void estimateEpsilon ( float centre ) {
			epsilon = 1.0f;

			while ( epsilon + centre > centre ) {
				epsilon /= 2.0f;
			}
		}

		/// <summary>
		/// The threshold is shared, so re-measuring it changes the result of every float comparison
		/// in this class.
		/// </summary>
		public static void updateEpsilon ( float centre = 1f ) {
			estimateEpsilon ( centre );
		}

		private static void estimateDEpsilon ( double centre ) {
			depsilon = 1d;

			while ( depsilon + centre > centre ) {
				depsilon /= 2d;
			}
		}

		public static float Epsilon {
			get {
				return epsilon;
			}
		}

		public static void updateDEpsilon ( double centre = 1d ) {
			estimateDEpsilon ( centre );
		}
		#endregion

	}

}
