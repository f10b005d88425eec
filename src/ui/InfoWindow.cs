namespace ni.ui
{
	/// <summary>
	/// The game's message box (Data/Windows/infoWindow): the info text and an OK button that calls
	/// the close delegate and closes the window.
	/// </summary>
	public class InfoWindow : UIWindowInfo
	{
		public InfoWindow()
		{
		}
	}
}
