using ni.serialization;
using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// Sprite twin of NIScrollMesh: a scroll bar whose handle is the NIButton child named
	/// BUTTON_NAME. The handle travels from -TOP_OR_LEFT to BOTTOM_OR_RIGHT horizontally, or from
	/// -BOTTOM_OR_RIGHT to TOP_OR_LEFT vertically, and its place is the percentage 0..1.
	/// </summary>
	public class NIScroll : DisplayObject
	{
		public delegate void OnChangeScrollDelegate();

		public bool IsWheelEnabled = true;
		public string BUTTON_NAME = string.Empty;
		public bool SCROLL_HORIZONTAL = true;
		public float TOP_OR_LEFT = 1;
		public float BOTTOM_OR_RIGHT = 1;

		private bool myIsEnabled = true;
		private float myPercent;
		private ControlBinder<NIButton> myBinder;
		private OnChangeScrollDelegate myChangeScrollDelegate;

		public NIScroll()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			registerForUpdates();
			// Drags on the handle are handed to this scroll.
			myBinder = new ControlBinder<NIButton>(this, BUTTON_NAME, delegate (NIButton ctrl)
			{
				ctrl.setWindowEventsHandler(this);
			});
			myBinder.bindControls();
		}

		public float getPercentage()
		{
			return myPercent;
		}

		/// <summary>
		/// The value is clamped to 0..1 and the handle moved in local space; the change delegate is
		/// called every time.
		/// </summary>
		public void setPercentage(float percentage)
		{
			myPercent = Mathf.Clamp(percentage, 0, 1);

			myBinder.bindControls();
			NIButton btn = myBinder.getControl();
			if (btn != null)
			{
				Vector3 pos = btn.transform.localPosition;
				if (SCROLL_HORIZONTAL)
				{
					float left = -TOP_OR_LEFT;
					btn.transform.localPosition = new Vector3(left + (BOTTOM_OR_RIGHT - left) * myPercent, pos.y, pos.z);
				}
				else
				{
					float bottom = -BOTTOM_OR_RIGHT;
					btn.transform.localPosition = new Vector3(pos.x, bottom + (TOP_OR_LEFT - bottom) * myPercent, pos.z);
				}
			}

			if (myChangeScrollDelegate != null)
			{
				myChangeScrollDelegate();
			}
		}

		public void setChangeScrollDelegate(OnChangeScrollDelegate changeScrollDelegate)
		{
			myChangeScrollDelegate = changeScrollDelegate;
		}

		public void setEnabled(bool isEnabled)
		{
			myIsEnabled = isEnabled;
		}

		/// <summary>
		/// The handle follows the mouse in world space, clamped to the travel; the percentage and
		/// the change delegate update only when the clamped place really moves.
		/// </summary>
		protected override void onDrag(Vector3 delta, Vector3 mouse)
		{
			NIButton btn = myBinder.getControl();
			if (!myIsEnabled || btn == null)
			{
				return;
			}

			Vector3 mouseInWorld = Core.mainCamera.ScreenToWorldPoint(mouse);
			Vector3 pos = btn.transform.position;
			if (SCROLL_HORIZONTAL)
			{
				float left = transform.position.x - TOP_OR_LEFT;
				float right = transform.position.x + BOTTOM_OR_RIGHT;
				float x = Mathf.Clamp(mouseInWorld.x, left, right);
				if (x != pos.x)
				{
					myPercent = (x - left) / (right - left);
					btn.transform.position = new Vector3(x, pos.y, pos.z);
					if (myChangeScrollDelegate != null)
					{
						myChangeScrollDelegate();
					}
				}
			}
			else
			{
				float top = transform.position.y + TOP_OR_LEFT;
				float bottom = transform.position.y - BOTTOM_OR_RIGHT;
				float y = Mathf.Clamp(mouseInWorld.y, bottom, top);
				if (y != pos.y)
				{
					myPercent = (y - bottom) / (top - bottom);
					btn.transform.position = new Vector3(pos.x, y, pos.z);
					if (myChangeScrollDelegate != null)
					{
						myChangeScrollDelegate();
					}
				}
			}
		}

		/// <summary>
		/// The wheel delta is added to the percentage as it is; setPercentage clamps it.
		/// </summary>
		protected override void onMouseWheel(float wheel)
		{
			if (IsWheelEnabled && wheel != 0)
			{
				setPercentage(getPercentage() + wheel);
			}
		}

		protected override void onUpdateEvent()
		{
			// Rebound every frame until the handle exists.
			myBinder.bindControls();
			base.onUpdateEvent();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializeTransformData(serializer);
			serializer.add("scrollButton", BUTTON_NAME);
			serializer.add("scrollHorizontal", SCROLL_HORIZONTAL);
			serializer.add("scrollTopLeft", TOP_OR_LEFT);
			serializer.add("scrollBottomRight", BOTTOM_OR_RIGHT);
			serializer.add("wheelEnabled", IsWheelEnabled);
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			base._unSerializeImpl(serializer, false);
			unSerializeTransformData(serializer);
			BUTTON_NAME = serializer.getString("scrollButton", string.Empty);
			SCROLL_HORIZONTAL = serializer.getBool("scrollHorizontal", true);
			TOP_OR_LEFT = serializer.getFloat("scrollTopLeft", 1);
			BOTTOM_OR_RIGHT = serializer.getFloat("scrollBottomRight", 1);
			// Loading defaults to wheel off, while a new instance starts with the wheel on.
			IsWheelEnabled = serializer.getBool("wheelEnabled", false);
			if (callOnCreate)
			{
				onCreated();
			}
		}
	}
}
