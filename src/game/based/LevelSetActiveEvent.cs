using ni.events;

namespace ni.game.based
{
	/// <summary>
	/// Fired when a level is activated or deactivated.
	/// </summary>
	public class LevelSetActiveEvent : AbstractEvent
	{
		public LevelObject levelObject;
		public bool isActive;

		public LevelSetActiveEvent(LevelObject levelObject, bool isActive)
		{
			this.levelObject = levelObject;
			this.isActive = isActive;
		}
	}
}
