using ni.events;

namespace ni.screen
{
	/// <summary>
	/// Fired by the screen manager when the screen's width or height has changed.
	/// </summary>
	public class ChangeScreenSizeEvent : AbstractEvent
	{
		public ChangeScreenSizeEvent()
		{
		}
	}
}
