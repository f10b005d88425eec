using ni.events;

namespace dracula
{
	/// <summary>
	/// A level waits for the player's first click before its time runs; fired when that wait begins or
	/// ends.
	/// </summary>
	public class WaitForFirstClickChangedEvent : AbstractEvent
	{
		public bool waitForFirstClick;

		public WaitForFirstClickChangedEvent(bool waitForFirstClick)
		{
			this.waitForFirstClick = waitForFirstClick;
		}
	}
}
