namespace ni.resources
{
	/// <summary>
	/// An asset handed out by the resource manager; resObject is null when no asset of that path
	/// exists.
	/// </summary>
	public class Resource<T> where T : UnityEngine.Object
	{
		public T resObject;

		public Resource(T resObject)
		{
			this.resObject = resObject;
		}
	}
}
