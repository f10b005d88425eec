namespace ni
{
	/// <summary>
	/// What registering a listener gives back: unlisten removes that listener.
	/// </summary>
	public interface IListenerHolder
	{
		void unlisten();
	}
}
