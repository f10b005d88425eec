namespace ni.algo.cache
{
	/// <summary>
	/// Prepares each object an <see cref="ObjectsPool"/> hands out.
	/// </summary>
	public interface IAllocator
	{
		void allocate(object element);
	}
}
