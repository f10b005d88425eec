using ni.@async;
using ni.game.based.text;
using ni.tween;
using ni.ui;
using UnityEngine;

namespace dracula.ui
{
	/// <summary>
	/// Popup beside an object of the map: its "Text" child over the stretchable "MultilineBack".
	/// It starts hidden. showPopup fills the text through myUpdateTextsDelegate, lets the subclass
	/// size the back, and places the popup at the given point moved by the offsets.
	/// </summary>
	public class MapInfoPopup : UIWindowBaseObject
	{
		protected VoidDelegate myUpdateTextsDelegate;
		protected TextObject myText;
		protected Multiline myMultilineBack;

		public MapInfoPopup()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			myText = getChildByName<TextObject>("Text");
			myMultilineBack = getChildByName<Multiline>("MultilineBack");
			setActive(false);
		}

		/// <summary>
		/// The texts are filled before the back is sized, since the size follows the text. The popup
		/// keeps its own z.
		/// </summary>
		public void showPopup(Vector3 position)
		{
			if (myUpdateTextsDelegate != null)
			{
				myUpdateTextsDelegate();
			}
			setBackSizeAndTextPosition();

			transform.position = new Vector3(position.x + getOffsetX(), position.y + getOffsetY(), transform.position.z);
			setActive(true);

			GameObject popup = gameObject;
			TweenFactory.standardPopupJump(ref popup, transform.localPosition);
		}

		public void hidePopup()
		{
			setActive(false);
		}

		protected virtual float getOffsetX()
		{
			return 0;
		}

		protected virtual float getOffsetY()
		{
			return 0;
		}

		/// <summary>
		/// Subclasses fit the back to their text here; the base leaves both as loaded.
		/// </summary>
		protected virtual void setBackSizeAndTextPosition()
		{
		}
	}
}
