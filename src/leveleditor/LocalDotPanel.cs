/*
 * Edits the editor's currently selected dot: its Z position, and its data value, which can be
 * typed or picked from the known dot types. onCreated loads the panel layout and wires the
 * handlers, and initialize copies one dot's values into the controls. Each handler looks up the
 * selected dot again when it fires instead of keeping the dot that was passed to initialize, and
 * does nothing if no dot is selected.
 */
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;
using UnityEngine;
using UnityEngine.Events;
using ni.ui;
using ni.game.spots;
using ni.ee.components;

namespace ni.leveleditor
{
    public class LocalDotPanel : EditorPropertiesPanel
    {
        InputFieldObject myDotInputField;
        NIDropDownList myDotsDataList;

        NISpinControl mySpinZ;

        static readonly Str strEditorLocalDotsPropertiesPath = Str.create("Data/windows/EditorLocalDotsProperties");

        public LocalDotPanel()
        {
            
        }
        protected override void onCreated()
        {
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>("EditorLocalDotsProperties");
            myPanel.loadFromFile(strEditorLocalDotsPropertiesPath);
            addChild(myPanel);

            mySpinZ = getChildByName<NISpinControl>("PositionZSpin");
            mySpinZ.setOnValueChangeDelegate((float value) => 
            {
                Dot localDot = CheatManager.getEditor().mySelectedDot;
                if (localDot != null)
                {
                    // Only Z is changed; X and Y of the dot's position keep their values.
                    localDot.myPosition = localDot.myPosition.SetZ(value);
                }
            });
            

            myDotInputField = getChildByName<InputFieldObject>("DotInputField");
            myDotInputField.TMPInputField.onValueChanged.AddListener((evt) =>
            {
                Dot localDot = CheatManager.getEditor().mySelectedDot;
                if (localDot != null)
                {
                    // Every edit of the text stores the typed value directly as the dot's data,
                    // whether or not it names a known dot type.
                    localDot.myData = Str.create(myDotInputField.getText());
                }
            });

            myDotsDataList = getChildByName<NIDropDownList>("DotsDataList");
            myDotsDataList.setOnSelectItemDelegate(() =>
            {
                // A non-empty typed value that is not one of the known dot types would be lost by
                // the selection, so the user is asked first; an empty or already known value is
                // replaced without asking.
                if (StringUtils.isValidString(myDotInputField.getText()) && !DotsComponent.getDotTypes().Contains(Str.create(myDotInputField.getText())))
                {
                    ConfirmationWindowMesh replaceDotTypeConfirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(Str.create("Data/Windows/ConfirmationBox0"), WindowType.System, Vector3.zero);
                    replaceDotTypeConfirmationWindow.setFirstText("%REPLACE_DOT_TYPE?%");
                    replaceDotTypeConfirmationWindow.setActionButtonText("%YES_BTN%");
                    replaceDotTypeConfirmationWindow.setCancelButtonText("%NO_BTN%");
                    replaceDotTypeConfirmationWindow.setActionDelegate(() =>
                    {
                        Dot localDot = CheatManager.getEditor().mySelectedDot;
                        if (localDot != null)
                        {
                            localDot.myData = myDotsDataList.getSelectedItem();
                            myDotInputField.setText(myDotsDataList.getSelectedItem().String);
                        }

                        // The confirmation window is destroyed only on the action path; the data
                        // is overwritten only when that action is taken.
                        replaceDotTypeConfirmationWindow.destroy();
                    });
                }
                else
                {
                    Dot localDot = CheatManager.getEditor().mySelectedDot;
                    if (localDot != null)
                    {
                        localDot.myData = myDotsDataList.getSelectedItem();
                        myDotInputField.setText(myDotsDataList.getSelectedItem().String);
                    }
                }
            });
        }

        /// <summary>
        /// The dropdown list is rebuilt from the current dot types on every call before the dot's
        /// data is selected in it.
        /// </summary>
        public void initialize(Dot dot)
        {
            myDotsDataList.initialize(DotsComponent.getDotTypes());
            myDotsDataList.setSelectedItem(dot.myData);
            myDotInputField.setText(dot.myData.String);
            mySpinZ.setValue(dot.myPosition.z, false);
        }
    }
}
