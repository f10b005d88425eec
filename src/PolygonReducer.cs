/*
 * Reduces a point sequence with Ramer–Douglas–Peucker: simplify finds the interior point farthest
 * from the line through the first and last points, splits there when that distance reaches
 * tolerance and recurses on both halves, and otherwise keeps just the two endpoints. simplified
 * runs this once and caches the result.
 */
using UnityEngine;
using System;
using ni.utils.math;

public class PolygonReducer {

	private Polygon2 polygon;
	private double tolerance;

	private Polygon2 simplifiedPolygon;

	public PolygonReducer ( Polygon2 polygon, double tolerance ) {
		this.polygon = polygon;
		this.tolerance = tolerance;
	}

	public Polygon2 simplified ( ) {
		if ( simplifiedPolygon == null ) {
			simplifiedPolygon = simplify ( polygon );
		}

		return simplifiedPolygon;
	}

	private Polygon2 simplify ( Polygon2 points ) {
		double dmax = 0;
		int index = 0;
		Vector2 start = points.get ( 0 );
		Vector2 end = points.get ( -1 );

		for ( int i = 1; i < points.pointsCount ( ) - 1; i ++ ) {
			var d = perpendicularDistance ( points.get ( i ), start, end );
			if ( d > dmax ) {
				index = i;
				dmax = d;
			}
		}

		Polygon2 list = new ni.utils.math.Polygon2();

		// index stays 0 when there are no interior points, as with two points, so the endpoints
		// are kept.
		if ( index > 0 && dmax >= tolerance ) {
			Polygon2 a = simplify ( points.slice ( 0, index + 1 ) );
			Polygon2 b = simplify ( points.slice ( index, points.pointsCount ( ) ) );
			// Both halves share the split point, so a's last point is skipped; with index 3, a
			// holds points 0–3 and b starts at point 3.
			list.addFrom ( a, 0, a.pointsCount ( ) - 1 );
			list.addFrom ( b, 0, b.pointsCount ( ) );
		}
		else {
			list.add ( start );
			list.add ( end );
		}

		return list;
	}

	/// <summary>
	/// Measures distance to the infinite line, not the segment; near-vertical lines fall back to
	/// horizontal distance.
	/// </summary>
	private static double perpendicularDistance ( Vector2 p, Vector2 q1, Vector2 q2 ) {
		if ( Math.Abs ( q1.x - q2.x ) > 0.00000001d ) {
			double m = (q1.y - q2.y) / (q1.x - q2.x);
			double b = q1.y - m * q1.x;
			return Math.Abs ( m * p.x - p.y + b ) / Math.Sqrt ( m * m + 1 );
		}

		return Math.Abs ( p.x - q1.x );
	}
}
