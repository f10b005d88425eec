namespace ni.events
{
	/// <summary>
	/// A plain object with a destroy hook: destroy runs its handlers, the one given to the
	/// constructor first.
	/// </summary>
	public class Destroyable : Hook
	{
		public Destroyable(HookHandler destroyHandler = null)
		{
			if (destroyHandler != null)
			{
				addHandler(destroyHandler);
			}
		}

		public void destroy()
		{
			processHandlers();
		}
	}
}
