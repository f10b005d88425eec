using ni.events;

namespace ni.user
{
	/// <summary>
	/// Fired after a player profile was deleted; the player list must be read again.
	/// </summary>
	public class DeletePlayerEvent : AbstractEvent
	{
		public DeletePlayerEvent()
		{
		}
	}
}
