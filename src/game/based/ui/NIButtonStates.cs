namespace ni.game.based.ui
{
	/// <summary>
	/// States of a button. Each state from up to disabled is also the index of the frame (mesh frame
	/// or state sprite) that shows it; none means no state was set yet and shows no frame of its own.
	/// </summary>
	public enum NIButtonStates
	{
		none = -1,
		up = 0,
		hover = 1,
		down = 2,
		disabled = 3
	}
}
