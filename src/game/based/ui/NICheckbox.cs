using ni.utils.str;

namespace ni.game.based.ui
{
	/// <summary>
	/// Sprite checkbox: a click toggles the checked flag before the listeners run. Frames
	/// &lt;path&gt;_0..3 show the unchecked states and &lt;path&gt;_4..7 the checked ones.
	/// </summary>
	public class NICheckbox : NIButtonBase
	{
		private bool myChecked;

		public NICheckbox()
		{
		}

		protected override int getFramesCount()
		{
			return 8;
		}

		/// <summary>
		/// The button state plus 4 when checked; a checked hover state of 1 gives frame 5.
		/// </summary>
		protected override int getFrameIndex()
		{
			return base.getFrameIndex() + (myChecked ? 4 : 0);
		}

		/// <summary>
		/// Only the look changes; the listeners are not called.
		/// </summary>
		public void setChecked(bool isChecked)
		{
			myChecked = isChecked;
			showFrame();
		}

		public bool isChecked()
		{
			return myChecked;
		}

		protected override void onBeforeClick()
		{
			setChecked(!myChecked);
			if (myClickSound.isValidString())
			{
				Core.audioManager.playSound(myClickSound, false);
			}
			else
			{
				Core.audioManager.playSound(SystemConstants.DefaultCheckboxClickSound, false);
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
				Core.audioManager.playSound(SystemConstants.DefaultCheckboxHoverSound, false);
			}
		}
	}
}
