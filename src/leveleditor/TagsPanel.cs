/*
 * Edits the selected entity's tags as raw text. A listener on the TextMeshPro input stores the
 * whole field text in TagsComponent.myTags on every change, and initialize copies myTags back into
 * the field unless the panel is folded. No splitting or validation happens here.
 */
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
    public class TagsPanel : EditorPropertiesPanel
    {
        private static readonly Str strEditorTagsPanelPath = Str.create("Data/Windows/EditorTagsPanel");
        private InputFieldObject myTagsInputField;

        public TagsPanel() : base()
        {
        }

        protected override void onCreated()
        {
            myComponentPanelName = "TagsComponent";
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorTagsPanelPath);
            addChild(myPanel);

            base.onCreated();

            myTagsInputField = getChildByName<InputFieldObject>("TagsInputField");

            myTagsInputField.TMPInputField.onValueChanged.AddListener(delegate (string evt)
            {
                // With no selected entity or no TagsComponent, the edit is ignored.
                Entity entity = CheatManager.getEditor().getSelectedEntity();

                if (entity != null)
                {
                    if (entity.hasComponent(TagsComponent.index))
                    {
                        entity.getComponent<TagsComponent>(TagsComponent.index).myTags = myTagsInputField.getText();
                    }
                }                
            });
        }

        public void initialize()
        {
            if (checkIsFolded())
            {
                return;
            }

            // A missing selection or a missing component leaves the field showing its previous
            // text.
            Entity entity = CheatManager.getEditor().getSelectedEntity();

            if (entity != null)
            {
                if (entity.hasComponent(TagsComponent.index))
                {
                    TagsComponent tagsComponent = entity.getComponent<TagsComponent>(TagsComponent.index);
                    myTagsInputField.setText(tagsComponent.myTags);
                }
            }
        }
    }
}
