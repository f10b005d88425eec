using ni.events;

namespace dracula.ui
{
	/// <summary>
	/// Asks every level popup and tooltip to hide at once.
	/// </summary>
	public class HideAllPopupsEvent : AbstractEvent
	{
		public HideAllPopupsEvent()
		{
		}
	}
}
