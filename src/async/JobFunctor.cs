namespace ni.@async
{
	/// <summary>
	/// The body of a chained job: it calls accept with its result or reject with its error.
	/// </summary>
	public delegate void JobFunctor(JobCallback accept, JobCallback reject);
}
