/*
 * Provides a numeric spin box whose layout is loaded from a window path into a child control. The
 * up and down buttons change the value by the step. A left click on the back sprite opens a text
 * field, and clicking elsewhere or pressing Enter commits it. The mouse wheel changes the value
 * while the pointer is over the control. updateValue is the single point where the value is
 * limited (by the update delegate or by min/max clamping), shown rounded, and reported. onCreated
 * must run first, through setupWindowPath or unserializing, because setValue and updateValue write
 * to the text child it finds.
 */
using ni.ui;
using ni.utils.str;
using System;
using UnityEngine;
using ni.game.based.text;
using ni.@async;
using ni.events;
using ni.serialization;
using ni.utils.math;

namespace ni.game.based.ui
{
    public class NISpinControl : DisplayObject
    {
        /// <summary>
        /// When this is true at creation, it is cleared and then turned on and off by raycast enter
        /// and leave. When it is false, no delegates are added and the wheel stays off.
        /// </summary>
        public bool IsWheelEnabled = true;

        private Str myWindowPath;
        private UIWindowBaseObject mySpinControl;
        private TextObject myValueText;
        private SpriteObject mySpinBack;
        private float myValue;
        private bool myIsInputMode;
        private OnValueChangeDelegate myValueChangeDelegate;
        private OnValueUpdateDelegate myValueUpdateDelegate;
        private NIButton myDropdownButtonUp;
        private NIButton myDropdownButtonDown;
        private InputFieldObject mySpinInputField;

        private float myStep = 1;
        /// <summary>
        /// By default the range is unbounded, so clamping does nothing.
        /// </summary>
        private float myMaxValue = float.MaxValue;
        private float myMinValue = float.MinValue;
        /// <summary>
        /// The number of digits used only when showing the value; the stored value is not rounded.
        /// </summary>
        private int myRoundValue = 1;

        public NISpinControl()
        {

        }

        protected override void onCreated()
        {
            mySpinControl = Core.windowManager.createAsControl<UIWindowBaseObject>("spinControl");
            mySpinControl.loadFromFile(myWindowPath);
            addChild(mySpinControl);

            myValueText = getChildByName<TextObject>("Text");
            myDropdownButtonDown = getChildByName<NIButton>("SpinButtonDown");

            if (myDropdownButtonDown != null)
            {
                myDropdownButtonDown.addListener((btn) =>
                {
                    myValue -= myStep;
                    updateValue();
                });
            }

            myDropdownButtonUp = getChildByName<NIButton>("SpinButtonUp");

            if (myDropdownButtonUp != null)
            {
                myDropdownButtonUp.addListener((btn) =>
                {
                    myValue += myStep;
                    updateValue();
                });
            }

            mySpinBack = getChildByName<SpriteObject>("SpinBack");
            // A left click anywhere turns input mode on only when the pointer is over the control
            // and a back sprite exists; any other left click turns it off, which commits the typed
            // text.
            listenEvents<MouseClickEvent>((evt) =>
            {
                if (evt.isLeftButtonClick)
                {
                    setInputMode(mySpinBack != null && isMouseHovered());
                }
            }, false);

            listenEvents<KeyDownEvent>((evt) =>
            {
                if (evt.myKeyCode == KeyCode.Return || evt.myKeyCode == KeyCode.KeypadEnter) //NumPad Enter, Enter
                {
                    setInputMode(false);
                }
            }, false);

            if (IsWheelEnabled)
            {
                IsWheelEnabled = false;
                addOnRaycastEnterDelegate(() =>
                {
                    IsWheelEnabled = true;
                });
                addOnRaycastLeaveDelegate(() =>
                {
                    IsWheelEnabled = false;
                });
            }

            mySpinInputField = getChildByName<InputFieldObject>("SpinInputField");
            if (mySpinInputField != null)
            {
                mySpinInputField.setActive(false);
            }

            registerHoverCollider(mySpinBack.gameObject.GetOrCreate<BoxCollider>());
            registerForUpdates();
        }

        /// <summary>
        /// Does nothing without an input field or when the mode is unchanged. Leaving input mode
        /// parses the text and sends it through setValue, so clamping or the update delegate
        /// applies to it.
        /// </summary>
        public void setInputMode(bool isInputMode)
        {
            if (mySpinInputField != null && myIsInputMode != isInputMode)
            {
                if (isInputMode)
                {
                    mySpinInputField.setText(myValue.ToString());
                }
                else
                {
                    float resultFloat = 0;
                    NIMathUtils.TryParse(mySpinInputField.getText(), out resultFloat);
                    setValue(resultFloat, true);
                }

                mySpinInputField.setActive(isInputMode);
                myIsInputMode = isInputMode;
            }
        }

        public delegate void OnValueChangeDelegate(float value);

        /// <summary>
        /// When set, this replaces clamping entirely; min and max are then not applied.
        /// </summary>
        public delegate float OnValueUpdateDelegate(float value);

        public void setOnValueChangeDelegate(OnValueChangeDelegate valueChangeDelegate)
        {
            myValueChangeDelegate = valueChangeDelegate;
        }

        public void setOnValueUpdateDelegate(OnValueUpdateDelegate valueUpdateDelegate)
        {
            myValueUpdateDelegate = valueUpdateDelegate;
        }

        public void setRoundValue(int value)
        {
            myRoundValue = value;
        }

        /// <summary>
        /// With min 0, max 10 and step 1, pressing up at 9.5 gives 10.5, which is clamped to 10;
        /// the text shows 10, and the change delegate receives 10.
        /// </summary>
        private void updateValue()
        {
            if (myValueUpdateDelegate != null)
            {
                myValue = myValueUpdateDelegate(myValue);
            }
            else
            {
                myValue = Mathf.Clamp(myValue, myMinValue, myMaxValue);
            }

            myValueText.setTextAsIs(NIMathUtils.roundXdigits(myValue, myRoundValue).ToString());

            if (myValueChangeDelegate != null)
            {
                myValueChangeDelegate(myValue);
            }
        }

        public void setupWindowPath(Str windowPath)
        {
            myWindowPath = windowPath;
            onCreated();
        }

        /// <summary>
        /// Raising min above max drags max along with it, so min 5 with max 3 gives max 5. The
        /// current value is then run through updateValue.
        /// </summary>
        public void setMinValue(float value)
        {
            myMinValue = value;
            if (myMaxValue < myMinValue)
            {
                myMaxValue = myMinValue;
            }
            updateValue();
        }

        public void setMaxValue(float value)
        {
            myMaxValue = value;
            if (myMaxValue < myMinValue)
            {
                myMinValue = myMaxValue;
            }
            updateValue();
        }

        public void setStep(float value)
        {
            myStep = value;
        }

        public float getMinValue()
        {
            return myMinValue;
        }

        public float getMaxValue()
        {
            return myMaxValue;
        }

        public float getStep()
        {
            return myStep;
        }

        /// <summary>
        /// The raw value is shown first. With callUpdateValue false, no clamping, update delegate
        /// or notification happens.
        /// </summary>
        public void setValue(float value, bool callUpdateValue = true)
        {
            myValue = value;
            myValueText.setTextAsIs(NIMathUtils.roundXdigits(myValue, myRoundValue).ToString());
            if (callUpdateValue)
            {
                updateValue();
            }
        }

        public float getValue()
        {
            return myValue;
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("windowPath", myWindowPath.String);
            serializer.add("step", myStep);
            serializer.add("maxValue", myMaxValue);
            serializer.add("minValue", myMinValue);
            serializer.add("wheelEnabled", IsWheelEnabled);
            serializer.add("roundDigits", myRoundValue);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            base._unSerializeImpl(serializer, false);

            myWindowPath = serializer.getStr("windowPath");
            myStep = serializer.getFloat("step", 1);
            // The defaults match the field initializers, so a control saved with no limits loads
            // with none.
            myMaxValue = serializer.getFloat("maxValue", float.MaxValue);
            myMinValue = serializer.getFloat("minValue", float.MinValue);
            IsWheelEnabled = serializer.getBool("wheelEnabled", true);
            myRoundValue = serializer.getInt("roundDigits", 1);

            if (callOnCreate)
            {
                onCreated();
            }
        }

        /// <summary>
        /// Each wheel unit moves the value by ten steps; a wheel value of 0.1 with step 1 adds 1.
        /// This is ignored while the text field is open.
        /// </summary>
        protected override void onMouseWheel(float wheel)
        {
            if (!myIsInputMode && IsWheelEnabled && wheel != 0)
            {
                setValue(myValue + myStep * wheel * 10.0f, true);
            }
        }
    }
}
