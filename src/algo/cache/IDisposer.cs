namespace ni.algo.cache
{
	/// <summary>
	/// Cleans up each object given back to an <see cref="ObjectsPool"/>.
	/// </summary>
	public interface IDisposer
	{
		void dispose(object obj);
	}
}
