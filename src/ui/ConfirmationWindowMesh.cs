using ni.@async;
using ni.game.based.ui;

namespace ni.ui
{
	/// <summary>
	/// A yes/no question (Data/Windows/ConfirmationBox0): the "FirstText" question, the
	/// "ActionButton" and "CancelButton" with their texts "ActionButtonText" and
	/// "CancelButtonText". The action button runs the action delegate, the cancel button the closed
	/// delegate; either answer then closes the window.
	/// </summary>
	public class ConfirmationWindowMesh : UIWindowBaseObject
	{
		private VoidDelegate myActionDelegate;
		private VoidDelegate myClosedDelegate;

		public ConfirmationWindowMesh()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			NIButtonMesh actionButton = getChildByName<NIButtonMesh>("ActionButton");
			if (actionButton != null)
			{
				actionButton.addListener(delegate(NIButtonBaseMesh btn)
				{
					// The delegate runs before destroy, so it can still use this window.
					if (myActionDelegate != null)
					{
						myActionDelegate();
					}
					destroy();
				});
			}

			NIButtonMesh cancelButton = getChildByName<NIButtonMesh>("CancelButton");
			if (cancelButton != null)
			{
				cancelButton.addListener(delegate(NIButtonBaseMesh btn)
				{
					if (myClosedDelegate != null)
					{
						myClosedDelegate();
					}
					destroy();
				});
			}
		}

		public void setFirstText(string text)
		{
			setText("FirstText", text);
		}

		public void setActionButtonText(string text)
		{
			setText("ActionButtonText", text);
		}

		public void setCancelButtonText(string text)
		{
			setText("CancelButtonText", text);
		}

		public void setActionDelegate(VoidDelegate actionDelegate)
		{
			myActionDelegate = actionDelegate;
		}

		/// <summary>
		/// Runs when the window is closed without the action, by the cancel button.
		/// </summary>
		public void setClosedDelegate(VoidDelegate closedDelegate)
		{
			myClosedDelegate = closedDelegate;
		}
	}
}
