using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.tween;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.game.briefings
{
	/// <summary>
	/// Popup of a two-character dialog: the "Background" sprite, the "LeftCharacter" and
	/// "RightCharacter" portraits, and a text box on the speaker's side ("LeftTextBox" or
	/// "RightTextBox", each with a "Text" child). "NextButton" moves currentDialog to its next
	/// frame at once.
	/// </summary>
	public class DialogWindow : UIWindowBaseObject
	{
		public Dialog currentDialog;

		private SpriteObject myBackground;
		private SpriteObject myLeftCharacter;
		private SpriteObject myRightCharacter;
		private BaseObject myLeftTextBox;
		private BaseObject myRightTextBox;

		public DialogWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			myBackground = getChildByName<SpriteObject>("Background");
			myLeftCharacter = getChildByName<SpriteObject>("LeftCharacter");
			myRightCharacter = getChildByName<SpriteObject>("RightCharacter");
			myLeftTextBox = getChildByName<BaseObject>("LeftTextBox");
			myRightTextBox = getChildByName<BaseObject>("RightTextBox");
			setTextBoxActive(false);

			NIButtonMesh nextButton = getChildByName<NIButtonMesh>("NextButton");
			if (nextButton != null)
			{
				nextButton.addListener((btn) =>
				{
					// The frame's timer would advance it a second time.
					currentDialog.cancelJob();
					currentDialog.startNextFrame();
				});
			}
		}

		public void setBackRes(Str res)
		{
			if (myBackground != null)
			{
				myBackground.setSprite(res);
			}
		}

		public void setLeftCharacterRes(Str res)
		{
			if (myLeftCharacter != null)
			{
				myLeftCharacter.setSprite(res);
			}
		}

		public void setRightCharacterRes(Str res)
		{
			if (myRightCharacter != null)
			{
				myRightCharacter.setSprite(res);
			}
		}

		public void setLeftCharacterActive(bool isActive)
		{
			if (myLeftCharacter != null)
			{
				myLeftCharacter.setActive(isActive);
			}
		}

		public void setRightCharacterActive(bool isActive)
		{
			if (myRightCharacter != null)
			{
				myRightCharacter.setActive(isActive);
			}
		}

		public void setLeftCharacterText(string text, bool notFirst)
		{
			showText(myLeftTextBox, myRightTextBox, text, notFirst);
		}

		public void setRightCharacterText(string text, bool notFirst)
		{
			showText(myRightTextBox, myLeftTextBox, text, notFirst);
		}

		public void setTextBoxActive(bool isActive)
		{
			if (myLeftTextBox != null)
			{
				myLeftTextBox.setActive(isActive);
			}
			if (myRightTextBox != null)
			{
				myRightTextBox.setActive(isActive);
			}
		}

		/// <summary>
		/// Only the speaker's box is shown. The opening line pops its box in; later lines only
		/// change the text.
		/// </summary>
		private void showText(BaseObject textBox, BaseObject otherTextBox, string text, bool notFirst)
		{
			if (otherTextBox != null)
			{
				otherTextBox.setActive(false);
			}
			if (textBox == null)
			{
				return;
			}

			textBox.setActive(true);
			TextObject textObject = textBox.getChildByName<TextObject>("Text");
			if (textObject != null)
			{
				textObject.setText(text);
			}

			if (!notFirst)
			{
				GameObject box = textBox.gameObject;
				TweenFactory.standardPopupJump(ref box, box.transform.localPosition);
			}
		}
	}
}
