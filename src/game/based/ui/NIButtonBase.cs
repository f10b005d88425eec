using ni.@async;
using ni.game.gameresources.events;
using ni.serialization;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// Sprite twin of NIButtonBaseMesh: a button driven by mouse and an optional key. A click is never
	/// fired directly but queued as a job delayed by myTimeBetweenClicksInMilliseconds, and a newer
	/// press cancels a pending one. The state picks the sprite &lt;path&gt;_&lt;frame&gt; set by
	/// setSprites.
	/// </summary>
	public class NIButtonBase : NIContainer
	{
		public delegate void onButtonPressed(NIButtonBase self);

		private FunctionJob myButtonPressedJob;
		private onButtonPressed myActionDelegate;
		public bool myBlockRepeatedClick;
		public KeyCode myKeyCode;
		public int myTimeBetweenClicksInMilliseconds;
		protected string myHoverSound;
		protected string myClickSound;

		private NIButtonStates myCurrentState = NIButtonStates.none;
		private bool myEnabled = true;
		private bool myWasActive;
		private bool myWasDown;

		private string mySpritesPath = string.Empty;
		private Sprite[] mySprites = new Sprite[0];

		public string BUTTON_ACTION = string.Empty;

		public NIButtonBase()
		{
		}

		public NIButtonStates getCurrentState()
		{
			return myCurrentState;
		}

		public void addListener(onButtonPressed handler)
		{
			myActionDelegate += handler;
		}

		public void removeAllListeners()
		{
			myActionDelegate = null;
		}

		/// <summary>
		/// Loads the frames &lt;path&gt;_0 .. &lt;path&gt;_(getFramesCount()-1). A missing frame is kept
		/// as null, and a state whose frame is missing leaves the current sprite shown. The collider
		/// is sized to the shown sprite.
		/// </summary>
		public void setSprites(string path)
		{
			mySpritesPath = path;
			myPath = Str.create(path + "_0");
			mySprites = new Sprite[getFramesCount()];
			for (int i = 0; i < mySprites.Length; i++)
			{
				var res = Core.resourceManager.getResource<Sprite>(Str.create(path + "_" + i));
				mySprites[i] = res != null ? res.resObject : null;
			}

			showFrame();
			updateCollider();
		}

		protected virtual int getFramesCount()
		{
			return 4;
		}

		/// <summary>
		/// The state value is the frame; a negative state counts as 0.
		/// </summary>
		protected virtual int getFrameIndex()
		{
			int state = (int)myCurrentState;
			return state < 0 ? 0 : state;
		}

		protected void showFrame()
		{
			int index = getFrameIndex();
			if (index < mySprites.Length && mySprites[index] != null)
			{
				setSprite(mySprites[index]);
			}
		}

		/// <summary>
		/// A BoxCollider the size of the shown sprite becomes the hover collider; without a sprite
		/// nothing is done.
		/// </summary>
		protected virtual void updateCollider()
		{
			SpriteRenderer spriteRenderer = getRenderer();
			if (spriteRenderer == null || spriteRenderer.sprite == null)
			{
				return;
			}

			setCollider(gameObject.GetOrCreate<BoxCollider>());
			setColliderSize(getSize().x, getSize().y);
			registerHoverCollider(getCollider());
		}

		protected override void onCreated()
		{
			// The sprite base drops its collider unless it is hoverable, so the button's collider
			// is set up again afterwards.
			base.onCreated();
			updateCollider();

			// A click still queued when the button is destroyed is cancelled so its handlers never
			// run on a dead object.
			addDestroyHandler(delegate
			{
				if (myButtonPressedJob != null)
				{
					Core.jobProcessor.cancelJob(myButtonPressedJob);
				}
			}, null);
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("buttonAction", BUTTON_ACTION);
			if (StringUtils.isValidString(mySpritesPath))
			{
				serializer.add("spritesPath", mySpritesPath);
			}
			if (StringUtils.isValidString(myHoverSound))
			{
				serializer.add("hoverSound", myHoverSound);
			}
			if (StringUtils.isValidString(myClickSound))
			{
				serializer.add("clickSound", myClickSound);
			}
			// Written only when true, because loading defaults it to false.
			if (myBlockRepeatedClick)
			{
				serializer.add("myBlockRepeatedClick", myBlockRepeatedClick);
			}
			if (myKeyCode != KeyCode.None)
			{
				serializer.add("myKeyCode", SerializerHelper.stringFromKeyCode(myKeyCode));
			}
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			// Passes false so onCreated runs once, here, after this class's fields are read.
			base._unSerializeImpl(serializer, false);

			BUTTON_ACTION = serializer.getString("buttonAction", string.Empty);
			string spritesPath = serializer.getString("spritesPath", string.Empty);
			if (StringUtils.isValidString(spritesPath))
			{
				setSprites(spritesPath);
			}
			myHoverSound = serializer.getString("hoverSound", string.Empty);
			myClickSound = serializer.getString("clickSound", string.Empty);
			myBlockRepeatedClick = serializer.getBool("myBlockRepeatedClick", false);
			myKeyCode = SerializerHelper.keyCodeFromString(serializer.getString("myKeyCode", string.Empty));

			if (callOnCreate)
			{
				onCreated();
			}
		}

		/// <summary>
		/// The second check forces the disabled state even when myEnabled did not change, e.g. after
		/// another path set the state back to up.
		/// </summary>
		public void setEnabled(bool isEnabled)
		{
			if (myEnabled != isEnabled)
			{
				myEnabled = isEnabled;
				setState(isEnabled ? NIButtonStates.up : NIButtonStates.disabled);
			}

			if (!myEnabled && myCurrentState != NIButtonStates.disabled)
			{
				setState(NIButtonStates.disabled);
			}
		}

		protected virtual void onSetState(NIButtonStates previousState, NIButtonStates currentState)
		{
			showFrame();
		}

		protected virtual void onBeforeClick()
		{
		}

		/// <summary>
		/// onSetState fires only on a real change.
		/// </summary>
		protected void setState(NIButtonStates state)
		{
			if (myCurrentState != state)
			{
				NIButtonStates previousState = myCurrentState;
				myCurrentState = state;
				onSetState(previousState, myCurrentState);
			}
		}

		private void processKeyboard()
		{
			if (!myEnabled || myKeyCode == KeyCode.None)
			{
				return;
			}
			// With myBlockRepeatedClick the button disables itself before queuing, so repeating the
			// key cannot queue a second click.
			if (Core.windowManager.isKeyPressed(myKeyCode))
			{
				if (myBlockRepeatedClick)
				{
					setEnabled(false);
				}
				createClickJob();
			}
		}

		protected override void onUpdateEvent()
		{
			processKeyboard();
			base.onUpdateEvent();
			bool isActive = isActiveDeeply();
			// When the button or a parent turns active again it is reset to up, clearing any down or
			// hover state left from before.
			if (myWasActive != isActive)
			{
				if (isActive)
				{
					setState(myEnabled ? NIButtonStates.up : NIButtonStates.disabled);
				}
				myWasActive = isActive;
			}
		}

		private void createClickJob()
		{
			string fullName = getFullnameAsWindowControl();
			// Only one click job exists at a time; a second press within the delay replaces the
			// first instead of firing twice.
			if (myButtonPressedJob != null)
			{
				Core.jobProcessor.cancelJob(myButtonPressedJob);
			}
			myButtonPressedJob = Core.jobProcessor.queueJob(myTimeBetweenClicksInMilliseconds, delegate ()
			{
				myButtonPressedJob = null;
				WindowEvent.btnClick(this, delegate ()
				{
					if (myBlockRepeatedClick)
					{
						setEnabled(false);
					}
					onBeforeClick();
					if (myActionDelegate != null)
					{
						myActionDelegate(this);
					}
					// Event order is the listeners, then the configured action, then
					// "buttonClick:Any", then "buttonClick:" plus the full control name.
					if (!string.IsNullOrEmpty(BUTTON_ACTION))
					{
						Core.eventRouter.fireEvent(new ActionEvent(BUTTON_ACTION, this));
					}
					Core.eventRouter.fireEvent(new ActionEvent("buttonClick:Any", this));
					Core.eventRouter.fireEvent(new ActionEvent("buttonClick:" + fullName, this));
				});
			}, "Button pressed");
		}

		protected override void onMouseDown(bool isRButton = false)
		{
			// Only the topmost collider under the pointer may press the button.
			if (isRButton || !myEnabled || Core.windowManager.getTopCollision().collider != getCollider())
			{
				return;
			}
			myWasDown = true;
			setState(NIButtonStates.down);
		}

		protected override void onMouseUp(bool isRButton = false)
		{
			if (isRButton)
			{
				return;
			}
			// A click needs both a press and a release on this collider.
			bool down = myWasDown;
			myWasDown = false;
			if (!myEnabled || Core.windowManager.getTopCollision().collider != getCollider())
			{
				return;
			}
			if (down)
			{
				createClickJob();
			}
			setState(NIButtonStates.hover);
		}

		protected override void onHoverEnter()
		{
			base.onHoverEnter();
			if (myEnabled)
			{
				setState(NIButtonStates.hover);
			}
		}

		protected override void onHoverLeave()
		{
			base.onHoverLeave();
			if (myEnabled)
			{
				setState(NIButtonStates.up);
			}
		}
	}
}
