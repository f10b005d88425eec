using ni.events;

namespace ni.game.based
{
	/// <summary>
	/// Fired when a new level object exists and before its file is read.
	/// </summary>
	public class LevelPreLoadEvent : AbstractEvent
	{
	}
}
