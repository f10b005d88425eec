using UnityEngine;

namespace ni.utils.math {
	public static class Segments {

		/// <summary>
		/// Only a bounding-box test: q must lie inside the box spanned by p and r. It means "on the
		/// segment" only when the three points are collinear.
		/// </summary>
		public static bool onSegment ( Vector2 p, Vector2 q, Vector2 r ) {
			if ( q.x <= Mathf.Max ( p.x, r.x ) && q.x >= Mathf.Min ( p.x, r.x ) && q.y <= Mathf.Max ( p.y, r.y ) && q.y >= Mathf.Min ( p.y, r.y ) ) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns 0 for collinear, 1 for clockwise and 2 for counterclockwise. The exact
		/// comparison with zero means nearly collinear points still get 1 or 2.
		/// </summary>
		public static int orientation ( Vector2 p, Vector2 q, Vector2 r ) {
			// See http://www.geeksforgeeks.org/orientation-3-ordered-points/
			// for details of below formula.
			float val = ( q.y - p.y ) * ( r.x - q.x ) -
			              (q.x - p.x) * (r.y - q.y);
			
			if ( val == 0f ) return 0; // colinear
			
			return val > 0f ? 1 : 2; // clock or counterclock wise
		}
		
		/// <summary>
		/// With the default useSpecialCases of false, segments that only touch or overlap
		/// collinearly report false. Polygon2.contains uses that default.
		/// </summary>
		public static bool isIntersected ( Vector2 p1, Vector2 q1, Vector2 p2, Vector2 q2, bool useSpecialCases = false ) {

			int o1 = orientation ( p1, q1, p2 );
			int o2 = orientation ( p1, q1, q2 );
			int o3 = orientation ( p2, q2, p1 );
			int o4 = orientation ( p2, q2, q1 );
			
			// General case
			if ( o1 != o2 && o3 != o4 ) return true;
			
			// Special Cases
			if ( useSpecialCases ) {
				// p1, q1 and p2 are colinear and p2 lies on segment p1q1
				if ( o1 == 0 && onSegment ( p1, p2, q1 ) ) return true;
				
				// p1, q1 and q2 are colinear and q2 lies on segment p1q1
				if ( o2 == 0 && onSegment ( p1, q2, q1 ) ) return true;
				
				// p2, q2 and p1 are colinear and p1 lies on segment p2q2
				if ( o3 == 0 && onSegment ( p2, p1, q2 ) ) return true;
				
				// p2, q2 and q1 are colinear and q1 lies on segment p2q2
				if ( o4 == 0 && onSegment ( p2, q1, q2 ) ) return true;
			}
			
			return false;
			
		}

		/// <summary>
		/// Distance to the closed segment p1p2, not to the infinite line through it.
		/// </summary>
		public static float shortestDistance ( Vector2 p1, Vector2 p2, Vector2 point ) {
			//http://math.stackexchange.com/questions/70698/has-the-problem-of-determining-the-shortest-distance-from-a-point-to-a-line-segm
			//Shortest distance between a point and a line segment
			
			//Start
			//Compute direction vector v=p2-p1
			//Compute vector from endpoint p1 to point a as pa=a-p1
			//Compute normalized direction Vn=v/∣v∣
			//Determine the projection scalar t=Dot(pa,vn)
			//Clamp t: if t<0 then t=0; if t>1 then t=1
			//Compute closest point c=p1+t*vn
			//Compute distance d=∣a-c∣
			//End

			//Compute direction vector v=p2-p1
			float vx = p2.x - p1.x;
			float vy = p2.y - p1.y;

			//Compute vector from endpoint p1 to point a as pa=a-p1
			//NOT IN USE

			//Compute normalized direction Vn=v/∣v∣
			//NOT IN USE

			//Determine the projection scalar t=Dot(pa,vn)
			//Optimize and use fully scalar values instead of vector ops
			float vlength_in_square = vx * vx + vy * vy;
			// t is the projection measured in segment lengths: 0 at p1, 1 at p2. Example: p1
			// (0,0), p2 (2,0), point (1,5) gives t 0.5, closest point (1,0) and d 5.
			float t = vlength_in_square > 0f ? ( ( point.x - p1.x ) * vx + ( point.y - p1.y ) * vy ) / vlength_in_square : 0f;

			//Clamp t: if t<0 then t=0; if t>1 then t=1
			if ( t > 1f ) {
				t = 1f;
			}
			else if ( t  < 0f ) {
				t = 0f;
			}

			//Compute closest point c=p1+t*vn
			float cx = p1.x + t * vx;
			float cy = p1.y + t * vy;

			//Compute distance d=∣a-c∣
			float cax = cx - point.x;
			float cay = cy - point.y;
			float d = Mathf.Sqrt ( cax * cax + cay * cay );

			return d;
		}
	}

}
