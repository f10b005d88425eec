/*
 * Checks Polygon2 point containment, and PolygonReducer with zero tolerance, which drops (1, 0)
 * because it lies on the segment from (0, 0) to (2, 0).
 */
using System.Collections.Generic;
using ni.utils.math;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	public class GeometryTests
	{
		[Fact]
		public void polygonBuiltFromAListContainsItsInsidePoints()
		{
			Polygon2 diamond = new Polygon2(new List<Vector2> { new Vector2(0, 2), new Vector2(2, 0), new Vector2(4, 2), new Vector2(2, 4) });
			Assert.True(diamond.contains(new Vector2(1, 2.5f)));
			// Inside means |x - 2| + |y - 2| ≤ 2: (1, 2.5) gives 1.5, while (3.5, 3.75) gives 3.25
			// and is outside, though within the bounding box.
			Assert.False(diamond.contains(new Vector2(3.5f, 3.75f)));
		}

		[Fact]
		public void reducerWithZeroToleranceDropsThePointsOfAStraightRun()
		{
			Polygon2 chain = new Polygon2(new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(2, 2) });
			Polygon2 reduced = new PolygonReducer(chain, 0).simplified();
			Assert.Equal(3, reduced.pointsCount());
			Assert.Equal(new Vector2(2, 0), reduced.get(1));
		}
	}
}
