using ni.game.based;
using ni.ui;
using ni.utils.math;
using ni.utils.str;

namespace ni.game.gameui.common
{
	/// <summary>
	/// The popup of a won level (Data/Windows/LevelWinPopup): its stars and times. Its buttons go
	/// on through their actions (PLAY_NEXT_LEVEL, REPLAY_LEVEL, GOTO_MAP).
	/// </summary>
	public class LevelWinPopup : UIWindowBaseObject
	{
		private static readonly Str strLastLevelStars = Str.create("lastLevelStars");
		private static readonly Str strLastLevelTime = Str.create("lastLevelTime");
		private static readonly Str strLastLevelBestTime = Str.create("lastLevelBestTime");

		public LevelWinPopup()
		{
		}

		/// <summary>
		/// Shows the result the level-completed job left in the logic variables: "Star1".."Star3"
		/// are shown up to the stars won, "TimeText" and "BestTimeText" get "mm:ss".
		/// </summary>
		public void initialize()
		{
			int stars = TypeConvert.asInt(Core.logicManager.getVariableValue(strLastLevelStars));
			for (int i = 1; i <= 3; i++)
			{
				MeshAnimatorObject star = getChildByName<MeshAnimatorObject>("Star" + i);
				if (star != null)
				{
					star.setActive(i <= stars);
				}
			}

			setTextAsIs("TimeText", StringUtils.millisecondsToTimeString(TypeConvert.asInt(Core.logicManager.getVariableValue(strLastLevelTime))));
			setTextAsIs("BestTimeText", StringUtils.millisecondsToTimeString(TypeConvert.asInt(Core.logicManager.getVariableValue(strLastLevelBestTime))));
		}
	}
}
