using ni.ui;

namespace ni.game.based.ui
{
	/// <summary>
	/// Grid of item views built from a window template; setup fills the views through the provider
	/// delegate.
	/// </summary>
	public interface IGridLayout
	{
		void setGridItemTemplate(string templatePath);

		void setParameters(uint columns, uint rows, float columnGap, float rowGap);

		void setup(uint count, OnProvideViewDelegate onProvideView);

		/// <summary>
		/// The view currently showing item index, or null if that item is not shown.
		/// </summary>
		IWindowControl getVisibleItemView(int index);
	}
}
