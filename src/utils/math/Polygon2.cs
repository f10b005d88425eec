/*
 * Holds an ordered list of 2D vertices, an arbitrary data object and a running axis-aligned
 * bounding box that each add widens. get wraps any index into range, so -1 reaches the last point;
 * addFrom and slice rely on this to copy index ranges. The edge queries treat the list as closed,
 * pairing each point with the one before it, starting with the last, so the edge from the last
 * point back to the first is included. contains checks the box first and then counts how many
 * edges cross a segment from a point left of the box to the query point, where an odd count means
 * inside.
 */
using UnityEngine;
using System.Collections.Generic;
using ni.utils.math;

namespace ni.utils.math {
	public class Polygon2 {
		
		private List<Vector2> myPoints;
		private object myData;

		#region bounding box
		
		//Warning! It's bounding box for  polygon, not only for data
		private float myBoundingBox_xMax;
		private float myBoundingBox_xMin;
		private float myBoundingBox_yMax;
		private float myBoundingBox_yMin;

		/// <summary>
		/// The first point seeds all four limits, so this must run before the point enters
		/// myPoints, which is why both add overloads call it first.
		/// </summary>
		private void updateBoundingBox ( Vector2 point ) {

			if ( myPoints.Count == 0 ) {
				myBoundingBox_xMax = point.x;
				myBoundingBox_xMin = point.x;

				myBoundingBox_yMax = point.y;
				myBoundingBox_yMin = point.y;
			}
			else {
				if ( point.x > myBoundingBox_xMax ) {
					myBoundingBox_xMax = point.x;
				}
				else if ( point.x < myBoundingBox_xMin ) {
					myBoundingBox_xMin = point.x;
				}
				
				if ( point.y > myBoundingBox_yMax ) {
					myBoundingBox_yMax = point.y;
				}
				else if ( point.y < myBoundingBox_yMin ) {
					myBoundingBox_yMin = point.y;
				}
			}

		}

		#endregion

		#region data
		
		public object getData ( ) {
			return myData;
		}

		public void setData ( object data ) {
			myData = data;
		}

		#endregion
		#region constructors

		public Polygon2 ( ) {
			myPoints = new List<Vector2> ( );
		}
		
		/// <summary>
		/// The list is stored as is, not copied. The bounding box covers the given points and any
		/// later passed through add.
		/// </summary>
		public Polygon2 ( List <Vector2 > points ) {
			// The bounding box is seeded on an empty list, so the points pass through a scratch one.
			myPoints = new List<Vector2> ( );
			foreach ( Vector2 point in points ) {
				add ( point );
			}
			myPoints = points;
		}
		#endregion
		#region simple getters

		public int pointsCount ( ) {
			return myPoints.Count;
		}

		public void add ( Vector2 point ) {
			updateBoundingBox(point);
			myPoints.Add ( point );
		}
		
		public void add ( int index, Vector2 point ) {
			updateBoundingBox(point);
			myPoints.Insert ( index, point );
		}

		public Vector2 get ( int index ) {
			// With 5 points, index -1 maps to 4 and index 7 maps to 2.
			int i = wrap ( index, pointsCount ( ) );
			return myPoints [ i ];
		}

		public void addFrom ( Polygon2 source, int start, int end ) {
			// end is exclusive, and indices pass through get, so they wrap.
			for ( int i = start; i < end; i ++ ) {
				add ( source.get ( i ) );
			}
		}
		
		public Polygon2 slice ( int start, int end ) {
			Polygon2 poly = new Polygon2 ( );
			poly.addFrom(this, start, end);
			return poly;
		}
		#endregion
		#region wrap bounds

		private static int wrap ( int a, int b ) {
			// The C# remainder of a negative is negative, hence the extra + b: -6 with b = 5 gives
			// -1 + 5 = 4.
			return a < 0 ? ( a % b + b ) % b : a % b;
		}
		#endregion
		#region distance and contains

		private bool inBoundingBox ( Vector2 point ) {
			if ( point.x < myBoundingBox_xMin || point.x > myBoundingBox_xMax || point.y < myBoundingBox_yMin || point.y > myBoundingBox_yMax ) {
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Uses the clamped point-to-segment distance and returns false as soon as any edge is
		/// closer than distance.
		/// </summary>
		public bool distanceMoreThan ( Vector2 point, float distance ) {
			Vector2 p = myPoints [ myPoints.Count - 1 ];

			for ( int i = 0; i < myPoints.Count; i ++ ) {
				Vector2 q = myPoints [ i ];

				if ( Segments.shortestDistance ( p, q, point ) < distance ) {
					return false;
				}

				p = q;

			}

			return true;
		}

		public bool contains ( Vector2 point ) {

			//First check is point is inside our bounding box
			if ( inBoundingBox ( point ) ) {

				//Create infinity line
				float diffrence = ( myBoundingBox_xMax - myBoundingBox_xMin ) / Mathf.Epsilon;
				Vector2 ray = new Vector2 ( myBoundingBox_xMin - diffrence, myBoundingBox_yMin );

				int intersectionsCount = 0;
				Vector2 p = myPoints [ myPoints.Count - 1 ];

				for ( int i = 0; i < myPoints.Count; i ++ ) {
					Vector2 q = myPoints [ i ];

					if ( Segments.isIntersected ( p, q, ray, point ) ) {
						intersectionsCount ++;
					}

					p = q;

				}

				if ( ( intersectionsCount & 1 ) != 0) {
					return true;
				}
			}

			return false;
		}

		#endregion

	}

}
