namespace ni.@async
{
	/// <summary>
	/// The body of a queued job.
	/// </summary>
	public delegate void JobDelegate();
}
