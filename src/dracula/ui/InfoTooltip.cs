/*
 * A text tooltip whose content comes from one window file and whose background grows with its
 * text. initialize attaches it to an owner, stores the text and runs setup.
 */
using ni;
using ni.assets;
using ni.game.based.text;
using ni.ui;
using ni.ui.tooltip;
using ni.utils.str;
using ni.game.based;
using UnityEngine;
using ni.objectdata;
using ni.ui.es;
using ni.utils;
using ni.leveleditor;

namespace dracula.ui
{
    public class InfoTooltip : TextTooltip
    {
        private static readonly Str strInfoTooltipPath = Str.create("Data/Windows/InfoTooltip");

        public InfoTooltip() : base()
        {
        }

        protected override BaseObject getContent()
        {
            // One path names both the control and the file its layout is loaded from.
            ni.ui.UIWindowBaseObject content = Core.windowManager.createAsControl<ni.ui.UIWindowBaseObject>(strInfoTooltipPath.String);
            content.loadFromFile(strInfoTooltipPath);
            return content;
        }

        protected override void resizeTooltip()
        {
            if (!string.IsNullOrEmpty(myText) && myTextObject != null)
            {
                // Part 2 takes the text size minus fixed margins, clamped at 0; nothing is resized
                // while the text is empty or the text object is missing.
                getTooltipMainWindow().setPartWidth(2, Mathf.Max(0f, myTextObject.getTextWidth() - 0.68f));
                getTooltipMainWindow().setPartHeight(2, Mathf.Max(0f, myTextObject.getTextHeight() - 0.2f));
                applyModifications();
            }
        }
        
        public void initialize(string text, BaseObject owner)
        {
            if (owner != null)
            {
                owner.addChild(this, default(Vector3));
            }
            // The text is stored before onSetup so setup sees it. A null owner skips attaching,
            // but setup still runs.
            myText = text;
            onSetup(owner);
        }
    }
}
