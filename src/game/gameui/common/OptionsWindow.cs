using ni.game.based.ui;
using ni.leveleditor;

namespace ni.game.gameui.common
{
	/// <summary>
	/// The options window (Data/Windows/options), opened over the menu or the level and closed by
	/// its "BackButton" (action CLOSE_WINDOW). Its "SoundCheckbox" and "MusicCheckbox" switch the
	/// AudioManager's sounds and music.
	/// </summary>
	public class OptionsWindow : UIWindowBase
	{
		NICheckboxMesh mySoundCheckbox;
		NICheckboxMesh myMusicCheckbox;

		public OptionsWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			mySoundCheckbox = getChildByName<NICheckboxMesh>("SoundCheckbox");
			mySoundCheckbox.setChecked(Core.audioManager.isSoundOn());
			mySoundCheckbox.addListener(delegate (NIButtonBaseMesh btn)
			{
				Core.audioManager.setSoundOn(mySoundCheckbox.isChecked());
			});

			myMusicCheckbox = getChildByName<NICheckboxMesh>("MusicCheckbox");
			myMusicCheckbox.setChecked(Core.audioManager.isMusicOn());
			myMusicCheckbox.addListener(delegate (NIButtonBaseMesh btn)
			{
				Core.audioManager.setMusicOn(myMusicCheckbox.isChecked());
			});
		}
	}
}
