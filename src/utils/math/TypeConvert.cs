/*
 * Extension methods that unbox an object to int or float, casting from float, double or int first,
 * because unboxing needs the exact boxed type. asInt truncates toward zero, so 2.7f gives 2, and
 * it logs the runtime type before rethrowing a failed cast.
 */
using System;

namespace ni.utils.math {
	public static class TypeConvert {
		public static int asInt ( this object value ) {
			try {
				if ( value.GetType ( ) == typeof ( float ) ) {
					return ( int )( float )value;
				}
				else if ( value.GetType ( ) == typeof ( double ) ) {
					return ( int )( double )value;
				}
				else {
					return ( int )value;
				}
			}
			catch ( InvalidCastException e ) {
				UnityEngine.Debug.LogError ( "type = " + value.GetType ( ) );
				throw e;
			}
		}

		public static float asFloat ( this object value ) {
			if ( value.GetType ( ) == typeof ( int ) ) {
				return ( int )value;
			}
			else if ( value.GetType ( ) == typeof ( double ) ) {
				return ( float )( double )value;
			}
			else {
				return ( float )value;
			}
		}
	}
}
