using ni.core;
using ni.game.gameresources;
using ni.game.gameresources.manager;
using ni.game.resources;

namespace dracula
{
	/// <summary>
	/// The game's data model, which DraculaBootManager creates; all its loading is the base's.
	/// </summary>
	public class DraculaGameDataModel : DataModel
	{
		public DraculaGameDataModel()
		{
		}
	}
}
