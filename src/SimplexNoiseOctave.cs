using System;

/// <summary>
/// One octave of 2D simplex noise: each instance shuffles its own permutation of 0..255, which picks
/// one of twelve gradients at each corner of the simplex. noise gives values in about [-1, 1].
/// </summary>
public class SimplexNoiseOctave {

	private static readonly int[,] myGrad = {
		{ 1, 1 }, { -1, 1 }, { 1, -1 }, { -1, -1 },
		{ 1, 0 }, { -1, 0 }, { 1, 0 }, { -1, 0 },
		{ 0, 1 }, { 0, -1 }, { 0, 1 }, { 0, -1 },
	};

	private static readonly double F2 = 0.5 * ( Math.Sqrt ( 3.0 ) - 1.0 );
	private static readonly double G2 = ( 3.0 - Math.Sqrt ( 3.0 ) ) / 6.0;

	/// <summary>
	/// Shared and seeded, so octaves differ from each other and runs repeat.
	/// </summary>
	private static readonly Random myRandom = new Random ( 0 );

	private int[] myPerm = new int[ 512 ];

	public SimplexNoiseOctave ( ) {
		int[] p = new int[ 256 ];
		for ( int i = 0; i < 256; i ++ ) {
			p [ i ] = i;
		}
		for ( int i = 255; i > 0; i -- ) {
			int j = myRandom.Next ( i + 1 );
			int tmp = p [ i ];
			p [ i ] = p [ j ];
			p [ j ] = tmp;
		}
		for ( int i = 0; i < 512; i ++ ) {
			myPerm [ i ] = p [ i & 255 ];
		}
	}

	public double noise ( double x, double y ) {
		// Skews the input onto the simplex grid to find the cell, then unskews back.
		double s = ( x + y ) * F2;
		int i = ( int )Math.Floor ( x + s );
		int j = ( int )Math.Floor ( y + s );
		double t = ( i + j ) * G2;
		double x0 = x - ( i - t );
		double y0 = y - ( j - t );

		// The lower triangle (x0 > y0) has its middle corner at (1,0), the upper one at (0,1).
		int i1 = x0 > y0 ? 1 : 0;
		int j1 = x0 > y0 ? 0 : 1;

		double x1 = x0 - i1 + G2;
		double y1 = y0 - j1 + G2;
		double x2 = x0 - 1.0 + 2.0 * G2;
		double y2 = y0 - 1.0 + 2.0 * G2;

		int ii = i & 255;
		int jj = j & 255;
		return 70.0 * ( corner ( myPerm [ ii + myPerm [ jj ] ] % 12, x0, y0 )
			+ corner ( myPerm [ ii + i1 + myPerm [ jj + j1 ] ] % 12, x1, y1 )
			+ corner ( myPerm [ ii + 1 + myPerm [ jj + 1 ] ] % 12, x2, y2 ) );
	}

	private static double corner ( int gradient, double x, double y ) {
		double t = 0.5 - x * x - y * y;
		if ( t < 0 ) {
			return 0.0;
		}
		t *= t;
		return t * t * ( myGrad [ gradient, 0 ] * x + myGrad [ gradient, 1 ] * y );
	}
}
