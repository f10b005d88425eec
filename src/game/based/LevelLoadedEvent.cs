using ni.events;

namespace ni.game.based
{
	/// <summary>
	/// Fired when a level has been loaded and added to the window manager.
	/// </summary>
	public class LevelLoadedEvent : AbstractEvent
	{
		public LevelObject levelObject;

		public LevelLoadedEvent(LevelObject levelObject)
		{
			this.levelObject = levelObject;
		}
	}
}
