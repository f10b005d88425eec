using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// Mesh progress bar: the frames of its mesh are the fill stages, from empty at frame 0 to full
	/// at the last frame. The value is kept as given; only the shown fill is clamped to 0..max.
	/// </summary>
	public class NIProgressbarMesh : MeshAnimatorObject
	{
		private float myValue;
		private float myMaxValue = 1;

		public NIProgressbarMesh()
		{
		}

		public void setValue(float value)
		{
			myValue = value;
			updateFrame();
		}

		public float getValue()
		{
			return myValue;
		}

		public void setMaxValue(float maxValue)
		{
			myMaxValue = maxValue;
			updateFrame();
		}

		public float getMaxValue()
		{
			return myMaxValue;
		}

		/// <summary>
		/// For example 5 frames at half the max show frame 2; the last frame shows only when full.
		/// </summary>
		private void updateFrame()
		{
			if (myMeshAnimator == null)
			{
				return;
			}

			float fill = myMaxValue > 0 ? Mathf.Clamp01(myValue / myMaxValue) : 0;
			setFrame((int)(fill * (myMeshAnimator.getSequenceLength() - 1)));
		}
	}
}
