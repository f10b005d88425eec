using dracula.ui;
using ni.game.based;
using ni.ui;

namespace ni.game.gameui.common
{
	/// <summary>
	/// The map (Data/Windows/map). Its level buttons start levels through their actions
	/// (PLAY_LEVEL_&lt;n&gt;); for level n the stars "Level&lt;n&gt;Star1".."Level&lt;n&gt;Star3" that exist
	/// are shown up to the stars the player has won there in the current gameplay mode.
	/// </summary>
	public class MapWindow : UIWindowBaseObject
	{
		/// <summary>
		/// The "BonusButtonInfoPopup" of the map last created; hidden when a level or window loads.
		/// </summary>
		public static BonusButtonInfoPopup myBonusButtonInfoPopup;

		public MapWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			myBonusButtonInfoPopup = getChildByName<BonusButtonInfoPopup>("BonusButtonInfoPopup");

			string gameplayMode = Core.getCurrentGameplayMode();
			for (int level = 1; level <= SystemConstants.LevelsNumber + SystemConstants.ExtraLevelsNumber; level++)
			{
				int stars = Core.userProfile.getInt(gameplayMode + "_STARS_LEVEL_" + level);
				for (int i = 1; i <= 3; i++)
				{
					MeshAnimatorObject star = getChildByName<MeshAnimatorObject>("Level" + level + "Star" + i);
					if (star != null)
					{
						star.setActive(i <= stars);
					}
				}
			}
		}
	}
}
