namespace ni.algo.cache
{
	/// <summary>
	/// The application-wide pool that Core holds (Core.objectsPool); nothing in the game asks it for
	/// objects yet.
	/// </summary>
	public class CustomizedPool
	{
	}
}
