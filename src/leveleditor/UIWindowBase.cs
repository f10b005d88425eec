/*
 * A window base that wires a child named "BackButton", found either as an NIButton or as an
 * NIButtonMesh, to destroy the window on the "CLOSE_WINDOW" action. It places the logo and back
 * button when created and again on each screen size change; setLogoPosition is an empty virtual
 * hook for subclasses.
 */
using ni.camera;
using ni.game.based;
using ni.game.based.ui;
using ni.locale;
using ni.serialization;
using ni.utils.log;
using ni.utils.str;
using UnityEngine;
using ni.ui;
using ni.screen;

namespace ni.leveleditor
{
	public class UIWindowBase : UIWindowBaseObject
	{
		private SpriteObject myLogo;
		private NIButton myBackButton;
		private NIButtonMesh myBackButtonMesh;
		
		public UIWindowBase() : base()
		{

		}
		
		protected override void onCreated()
		{
			base.onCreated();
			
			myBackButton = getChildByName<NIButton>("BackButton");
			myLogo = getChildByName<SpriteObject>("logo");

			if (myBackButton != null)
			{
				myBackButton.addListener((btn) =>
				{
					if (btn.BUTTON_ACTION == "CLOSE_WINDOW")
					{
						destroy();
					}
				});
			}
			
			myBackButtonMesh = getChildByName<NIButtonMesh>("BackButton");
			if (myBackButtonMesh != null)
			{
				myBackButtonMesh.addListener((btn) =>
				{
					if (btn.BUTTON_ACTION == "CLOSE_WINDOW")
					{
						destroy();
					}
				});
			}
			
			setLogoPosition();
			setBackButtonPosition();
		}
		
		public SpriteObject getLogo()
		{
			return myLogo;
		}
		private void setBackButtonPosition()
		{
			if (myBackButton != null)
			{
				// Puts the button's center half its width right of the 16:9 left edge, so its left
				// side sits on that edge.
				myBackButton.transform.SetLocalX(CameraUtils.getMinX16x9() + myBackButton.getSize().x / 2);
			}
		}
		
		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			// The base is passed false, and onCreated is called here only when callOnCreate is
			// set, after the base deserialization.
			base._unSerializeImpl(serializer, false);
			if (callOnCreate)
			{
				onCreated();
			}
		}
		protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
		{
			base.onChangeScreenSize(evt);
			setLogoPosition();
			setBackButtonPosition();
		}

		protected virtual void setLogoPosition()
		{
			
		}
	}
}
