/*
 * FLOAT_DEG2RAD turns degrees into radians by multiplying: 180 gives π.
 */
namespace ni.utils.math
{
	public static class MathUtils
	{
		public const float FLOAT_DEG2RAD = (float)(System.Math.PI / 180.0);
	}
}
