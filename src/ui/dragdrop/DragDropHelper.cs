using ni.@async;
using UnityEngine;

namespace ni.ui.dragdrop
{
	/// <summary>
	/// Turns an object's drag hooks into start, drag and stop delegates while it is enabled.
	/// </summary>
	public class DragDropHelper
	{
		public delegate void DragDelegate(Vector3 delta);

		public VoidDelegate myStartDragDelegate;
		public DragDelegate myDragDelegate;
		public VoidDelegate myStopDragDelegate;

		public bool Enabled;

		private bool myIsDragging;

		/// <summary>
		/// One drag step of delta (world units). The first step of a drag runs the start delegate.
		/// True while dragging, so the caller cancels its pending click; false when disabled.
		/// </summary>
		public bool drag(Vector3 position, Vector3 delta, Vector3 mouse)
		{
			if (!Enabled)
			{
				return false;
			}

			if (!myIsDragging)
			{
				myIsDragging = true;
				if (myStartDragDelegate != null)
				{
					myStartDragDelegate();
				}
			}

			if (myDragDelegate != null)
			{
				myDragDelegate(delta);
			}

			return true;
		}

		/// <summary>
		/// Ends a drag in progress and runs the stop delegate; does nothing otherwise.
		/// </summary>
		public void stopDrag()
		{
			if (!myIsDragging)
			{
				return;
			}

			myIsDragging = false;
			if (myStopDragDelegate != null)
			{
				myStopDragDelegate();
			}
		}
	}
}
