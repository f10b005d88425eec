/*
 * Edits the selected entity's name. A value-changed listener on the underlying TextMeshPro input
 * writes the current text through NameComponent.setName on every text change and refreshes the
 * main window's descriptor indicators. initialize copies the stored name into the field unless the
 * panel is folded.
 */
using System;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;
using ni.game.based;
using UnityEngine.Events;
using ni.editors;
using ni.game.based.ui.event_trigger;
using ni.editors.undo_redo;
using ni.debug;
using ni.utils.pair;
using ni.constants;
using ni.common_classes;
using ni.ee;
using ni.ee.components;

namespace ni.leveleditor
{
    public class NameComponentPanel : EditorPropertiesPanel
    {
        private static readonly Str strEditorNameComponentPanelPath = Str.create("Data/Windows/EditorNameComponentPanel");
        private InputFieldObject myNameInputField;

        public NameComponentPanel() : base()
        {
        }

        protected override void onCreated()
        {
            myComponentPanelName = "NameComponent";
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorNameComponentPanelPath);
            addChild(myPanel);

            base.onCreated();

            myNameInputField = getChildByName<InputFieldObject>("NameInputField");

            // Fires on every text change rather than only on submit, so the name follows each
            // keystroke.
            myNameInputField.TMPInputField.onValueChanged.AddListener(delegate (string evt)
            {
                Entity entity = CheatManager.getEditor().getSelectedEntity();
                if (entity != null)
                {
                    if (entity.hasComponent(NameComponent.index))
                    {
                        entity.getComponent<NameComponent>(NameComponent.index).setName(entity, Str.create(myNameInputField.getText()));
                    }
                }
                // Runs even when nothing is selected or the entity has no NameComponent.
                CheatManager.getEditor().levelEditorMainWindow.updateDescriptorIndicators();
            });
        }

        public void initialize()
        {
            if (checkIsFolded())
            {
                return;
            }

            // Assumes an entity is selected and has a NameComponent; neither is checked here,
            // unlike in the listener.
            NameComponent nameComponent = CheatManager.getEditor().getSelectedEntity().getComponent<NameComponent>(NameComponent.index);

            myNameInputField.setText(nameComponent.Name.String);
        }
    }
}
