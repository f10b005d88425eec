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
		/// <summary>Where the mouse has dragged the object to: its position at the start plus the steps.</summary>
		private Vector3 myTarget;

		/// <summary>
		/// One drag step of delta (world units). The first step of a drag runs the start delegate.
		/// The drag delegate gets the way from the object's position to where the mouse has dragged
		/// it: the step while the object follows, the whole way since the start while it stays (the
		/// editor's Alt+drag moves clones and leaves the dragged object).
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
				myTarget = position;
				if (myStartDragDelegate != null)
				{
					myStartDragDelegate();
				}
			}

			myTarget += delta;
			if (myDragDelegate != null)
			{
				myDragDelegate(myTarget - position);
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
