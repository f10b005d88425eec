using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// Button drawn by its "OffscreenCameraTexture" child, whose camera renders the button's content
	/// into one texture. The hover collider is a box myColliderWidth by myColliderHeight centred on
	/// the button, and that box is the window size too. While needStopCamera() is true the camera is
	/// turned off once it has rendered a frame, since the content does not change.
	/// </summary>
	public class NICompoundButton : NIButtonBase
	{
		private OffscreenCameraTexture myOffscreenCameraTexture;
		private bool myIsCameraRendered;

		public NICompoundButton()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			myOffscreenCameraTexture = getChildByName<OffscreenCameraTexture>("OffscreenCameraTexture");
			myIsCameraRendered = false;
		}

		protected override void updateCollider()
		{
			setCollider(gameObject.GetOrCreate<BoxCollider>());
			setColliderSize(myColliderWidth, myColliderHeight);
			registerHoverCollider(getCollider());
		}

		protected virtual bool needStopCamera()
		{
			return true;
		}

		/// <summary>
		/// The camera renders after the frame's updates, so it is stopped on the update after the
		/// first one.
		/// </summary>
		protected override void onUpdateEvent()
		{
			base.onUpdateEvent();
			if (!needStopCamera() || myOffscreenCameraTexture == null || myOffscreenCameraTexture.getCamera() == null)
			{
				return;
			}

			if (myIsCameraRendered)
			{
				myOffscreenCameraTexture.getCamera().enabled = false;
			}
			else
			{
				myIsCameraRendered = true;
			}
		}

		public override float getWindowWidth()
		{
			return myColliderWidth;
		}

		public override float getWindowHeight()
		{
			return myColliderHeight;
		}

		/// <summary>
		/// The box is centred on the button, so its children's window y 0 is half its height up.
		/// </summary>
		protected override float getWindowTop()
		{
			return myColliderHeight / 2;
		}
	}
}
