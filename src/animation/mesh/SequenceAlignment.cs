namespace ni.animation.mesh
{
	/// <summary>
	/// How a sequence part is placed against its base mesh (LEFT, RIGHT, UP, DOWN, TOP, BOTTOM,
	/// SHADOW, or NORMAL) and when it plays in time (IN, OUT, or NORMAL).
	/// </summary>
	public enum SequenceAlignment
	{
		NORMAL,
		LEFT,
		RIGHT,
		UP,
		DOWN,
		TOP,
		BOTTOM,
		SHADOW,
		IN,
		OUT
	}
}
