using ni.ui;

namespace ni.game.based.ui
{
	/// <summary>
	/// Fills the view item with the data of item number id.
	/// </summary>
	public delegate void OnProvideViewDelegate(int id, IWindowControl item);
}
