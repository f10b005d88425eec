/*
 * Implements a clickable mesh button as a small state machine over NIButtonStates, driven by
 * mouse, hover, keyboard and activation events. Mouse down on the topmost collider marks a press;
 * a later mouse up over the same collider queues a click job, and a bound key queues one directly.
 * After the configured delay the job calls onBeforeClick, then the registered listeners, then
 * fires the configured action event and the two generic "buttonClick:" events. Subclasses react
 * through onSetState and onBeforeClick. Serialization stores the action name, and stores the
 * sounds, the repeated-click flag and the key only when they are set.
 */
using UnityEngine;
using ni.events;
using ni.game.based;
using ni.serialization;
using ni.utils;
using ni.utils.str;
using ni.ui;
using ni.assets;
using ni.game.based.text;
using ni.editors;
using ni.algo.data;
using ni.utils.reflection;
using ni.editor;
using ni.@async;
using ni.game.gameresources.events;
using ni.game.based.editors;

using UnityEngine.UI;
using UnityEngine.Events;
namespace ni.game.based.ui {
    public class NIButtonBaseMesh : NIContainerMesh {
        //-----------------------------------------------
        private FunctionJob myButtonPressedJob;
        /// <summary>
        /// Multicast handler built by addListener and removeListener; it is invoked once per
        /// completed click.
        /// </summary>
        private onButtonPressed myActionDelegate;
        /// <summary>
        /// When true, each click disables the button, so it cannot fire again until
        /// setEnabled(true) is called.
        /// </summary>
        public bool myBlockRepeatedClick;
        public KeyCode myKeyCode;
        /// <summary>
        /// Delay before a queued click runs its handlers; it is not read back from serialized data.
        /// </summary>
        public int myTimeBetweenClicksInMilliseconds;
        protected string myHoverSound;
        protected string myClickSound;
        //-----------------------------------------------
        [SerializeField]
        private NIButtonStates myCurrentState = NIButtonStates.none;
        //---
        private bool myEnabled = true;

        public string BUTTON_ACTION = string.Empty;


        public NIButtonStates getCurrentState() {
            return myCurrentState;
        }
        /// <summary>
        /// After the new mesh loads, the frame is re-synced to the current state. States whose
        /// integer value lies outside 0–3 leave the frame as the base class set it.
        /// </summary>
        public override void setMesh(Str resName) {
            base.setMesh(resName);
            if ((int)myCurrentState >= 0 && (int)myCurrentState <= 3)
                setFrame((int)myCurrentState);
        }
        public void setBlockRepeatedClick(bool blockRepeatedClick) {
            myBlockRepeatedClick = blockRepeatedClick;
        }
        public void setTimeBetweenClicks(int timeInMilliseconds) {
            myTimeBetweenClicksInMilliseconds = timeInMilliseconds;
        }
        public void addKeyCode(KeyCode keyCode) {
            myKeyCode = keyCode;
        }
        public delegate void onButtonPressed(NIButtonBaseMesh self);
        public void addListener(onButtonPressed handler) {
            myActionDelegate += handler;
        }
        public void removeListener(onButtonPressed handler) {
            myActionDelegate -= handler;
        }
        public void removeAllListeners() {
            myActionDelegate = null;
        }
        //---
        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);
            serializer.add("buttonAction", BUTTON_ACTION);
            //------------------------------------------------
            if (StringUtils.isValidString(myHoverSound))
                serializer.add("hoverSound", myHoverSound);
            //---
            if (StringUtils.isValidString(myClickSound))
                serializer.add("clickSound", myClickSound);
            //---
            if (myBlockRepeatedClick) {
                serializer.add("myBlockRepeatedClick", myBlockRepeatedClick);
            }
            //---
            if (myKeyCode != KeyCode.None) {
                serializer.add("myKeyCode", SerializerHelper.stringFromKeyCode(myKeyCode));
            }
        }

        /// <summary>
        /// The base is called with false so that onCreated runs at most once, after this class has
        /// read its own fields. The destroy handler cancels a click that is still queued, so its
        /// handlers cannot run on a destroyed button.
        /// </summary>
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, false);
            //---
            BUTTON_ACTION = serializer.getString("buttonAction", string.Empty);
            //---
            myHoverSound = serializer.getString("hoverSound", string.Empty);
            //---
            myClickSound = serializer.getString("clickSound", string.Empty);
            //---
            myBlockRepeatedClick = serializer.getBool("myBlockRepeatedClick", false);
            //---
            myKeyCode = SerializerHelper.keyCodeFromString(serializer.getString("myKeyCode", string.Empty));
            //---
            if (callOnCreate) {
                onCreated();
            }
            //-----
            addDestroyHandler(delegate
            {
                if (myButtonPressedJob != null) {
                    Core.jobProcessor.cancelJob(myButtonPressedJob);
                }
            }, null);
        }
        /// <summary>
        /// The first block changes state only on a real toggle: enabling moves to up, disabling
        /// moves to disabled. The second block puts a disabled button back into the disabled state
        /// if something else has moved it, for example onUpdateEvent setting up on reactivation.
        /// </summary>
        public void setEnabled(bool isEnabled) {
            //--
            if (myEnabled != isEnabled) {
                myEnabled = isEnabled;
                setState((isEnabled) ? NIButtonStates.up : NIButtonStates.disabled);
            }
            //---
            if (!myEnabled && getCurrentState() != NIButtonStates.disabled) {
                setState(NIButtonStates.disabled);
            }
        }

        public bool isEnabled() {
            return myEnabled;
        }

        //**************************************
        public bool isHovered() {
            return myCurrentState == NIButtonStates.hover;
        }
        public bool isPressed() {
            return myCurrentState == NIButtonStates.down;
        }


        //--------------------------
        protected virtual void onSetState(NIButtonStates previousState, NIButtonStates currentState) {

        }
        protected virtual void onBeforeClick() {

        }

        /// <summary>
        /// onSetState is called only when the state actually changes, so subclasses never see a
        /// transition from a state to itself.
        /// </summary>
        protected void setState(NIButtonStates state) {
            if (myCurrentState != state) {
                NIButtonStates previousState = myCurrentState;
                myCurrentState = state;
                onSetState(previousState, myCurrentState);
            }
        }



        /// <summary>
        /// A bound key behaves like a full click and skips the down state. With blocking on, the
        /// button is disabled at once, so later presses are ignored while the job waits.
        /// </summary>
        private void processKeyboard() {
            if (!myEnabled || myKeyCode == KeyCode.None)
                return;
            if (Core.windowManager.isKeyPressed(myKeyCode)) {
                if (myBlockRepeatedClick) {
                    setEnabled(false);
                }
                createClickJob();
            }
        }

        protected override void onUpdateEvent() {
            processKeyboard();
            base.onUpdateEvent();
            // On an inactive-to-active edge the state is reset to up, which clears any down or
            // hover state left from before deactivation. myWasActive starts false, so the first
            // update of an active button also sets up.
            bool isActive = isActiveDeeply();
            if (myWasActive != isActive) {
                if (isActive) {//becomeActive
                    setState(NIButtonStates.up);
                }

                myWasActive = isActive;
            }
        }
        bool myWasActive;
        bool myWasDown;
        /// <summary>
        /// myWasDown is read and cleared before the enabled and collider checks, so a press can
        /// never carry over to a later release. A click is queued only when the press started on
        /// this button and the release happens over its collider.
        /// </summary>
        protected override void onMouseUp(bool isRButton = false) {
            if (isRButton)
                return;
            bool down = myWasDown;
            myWasDown = false;
            if (!myEnabled || Core.windowManager.getTopCollision().collider != getCollider())
                return;
            //--
            if(down)
                createClickJob();
            //--
            setState(NIButtonStates.hover);
        }

        /// <summary>
        /// Any click still waiting is cancelled first, so at most one is pending. fullName is
        /// captured now, so the per-button event uses the name from the moment of the click, not
        /// from when the job runs.
        /// </summary>
        private void createClickJob() {
            string fullName = getFullnameAsWindowControl();
            if (myButtonPressedJob != null) {
                Core.jobProcessor.cancelJob(myButtonPressedJob);
            }
            myButtonPressedJob = Core.jobProcessor.queueJob(myTimeBetweenClicksInMilliseconds, delegate()
            {
                // Order matters: the button is disabled and onBeforeClick runs before the
                // listeners, so subclasses can update state such as a checkbox's value before
                // listeners read it. The action event, if set, fires before the generic events.
                WindowEvent.btnClick(this, delegate()
                {
                if (myBlockRepeatedClick) {
                        setEnabled(false);
                    }
                    onBeforeClick();
                    //---
                    if (myActionDelegate != null)
                        myActionDelegate(this);
                //-----
                if (!string.IsNullOrEmpty(BUTTON_ACTION)) {
                        Core.eventRouter.fireEvent(new ActionEvent(BUTTON_ACTION, this));
                    }

                //---
                Core.eventRouter.fireEvent(new ActionEvent("buttonClick:Any", this));
                    Core.eventRouter.fireEvent(new ActionEvent("buttonClick:" + fullName, this));
                });

            }, "Button pressed");
        }


        /// <summary>
        /// Only a left-button press whose topmost hit is this button's own collider counts; a press
        /// on an overlapping control above it is ignored.
        /// </summary>
        protected override void onMouseDown(bool isRButton = false) {
            if (!myEnabled || Core.windowManager.getTopCollision().collider != getCollider())
                return;
            if (isRButton)
                return;
            myWasDown = true;
            setState(NIButtonStates.down);
        }
        protected override void onHoverEnter() {
            if (!myEnabled)
                return;
            setState(NIButtonStates.hover);
        }
        protected override void onHoverLeave() {
            if (!myEnabled)
                return;
            setState(NIButtonStates.up);
        }


    }

}
