using ni.utils.str;

namespace ni.game.based.ui
{
	/// <summary>
	/// Sprite button: frames &lt;path&gt;_0..3 show up, hover, down and disabled. It plays its own
	/// click and hover sounds, or the default button sounds.
	/// </summary>
	public class NIButton : NIButtonBase
	{
		public DropDownList Skin = new DropDownList("ButtonSkinEnum");

		public NIButton()
		{
		}

		protected override void onBeforeClick()
		{
			base.onBeforeClick();
			if (myClickSound.isValidString())
			{
				Core.audioManager.playSound(myClickSound, false);
			}
			else
			{
				Core.audioManager.playSound(SystemConstants.DefaultButtonClickSound, false);
			}
		}

		protected override void onHoverEnter()
		{
			base.onHoverEnter();
			if (myHoverSound.isValidString())
			{
				Core.audioManager.playSound(myHoverSound, false);
			}
			else
			{
				Core.audioManager.playSound(SystemConstants.DefaultButtonHoverSound, false);
			}
		}
	}
}
