/*
 * Sums SimplexNoiseOctave layers into fractal noise: octave i samples at coordinates divided by
 * 2^i and is weighted by persistence raised to (octave count − i). With persistence 0.5 and 7
 * octaves, octave 0 gets 0.5^7 and octave 6 gets 0.5.
 */
using System;

public class SimplexNoise {

	private SimplexNoiseOctave[] octaves;
	private double[] frequencies;
	private double[] amplitudes;


	public SimplexNoise ( int largestFeature, double persistence ) {
		//recieves a number (eg 128) and calculates what power of 2 it is (eg 2^7)
		int numberOfOctaves = ( int )Math.Ceiling ( Math.Log10 ( largestFeature ) / Math.Log10 ( 2 ) );

		octaves = new SimplexNoiseOctave[ numberOfOctaves ];
		frequencies = new double[ numberOfOctaves ];
		amplitudes = new double[ numberOfOctaves ];

		for ( int i = 0; i < numberOfOctaves; i ++ ) {
			octaves [ i ] = new SimplexNoiseOctave ( );
			frequencies [ i ] = Math.Pow ( 2, i );
			amplitudes [ i ] = Math.Pow ( persistence, octaves.Length - i );
		}
	}

	public double getNoise ( int x, int y ) {
		double result = 0d;

		for ( int i = 0; i < octaves.Length; i ++ ) {
			result += octaves [ i ].noise ( x / frequencies [ i ], y / frequencies [ i ] ) * amplitudes [ i ];
		}
		return result;
	}

}
