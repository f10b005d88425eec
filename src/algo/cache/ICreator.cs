namespace ni.algo.cache
{
	/// <summary>
	/// Makes the objects of an <see cref="ObjectsPool"/> when it has no free one.
	/// </summary>
	public interface ICreator
	{
		object create(string allocator);
		object create();
		string getAllocatorName();
	}
}
