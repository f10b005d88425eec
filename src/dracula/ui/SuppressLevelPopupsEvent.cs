using ni.events;

namespace dracula.ui
{
	/// <summary>
	/// Turns the level info popups off while isSuppressed is true, and back on when it is false.
	/// </summary>
	public class SuppressLevelPopupsEvent : AbstractEvent
	{
		public bool isSuppressed;

		public SuppressLevelPopupsEvent(bool isSuppressed)
		{
			this.isSuppressed = isSuppressed;
		}
	}
}
