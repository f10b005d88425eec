namespace ni.@async
{
	/// <summary>
	/// Called once a frame with the time elapsed.
	/// </summary>
	public delegate void FrameListener(float elapsed);
}
