using ni.events;

namespace ni.game.based
{
	/// <summary>
	/// Fired when the current level or window is about to be unloaded.
	/// </summary>
	public class LevelUnLoadedEvent : AbstractEvent
	{
	}
}
