/*
 * Tooltip window for an entity's info text. When a multiline background is present, setInfoText
 * stretches the background's part 2 to the height of the text's bounds, then centres the text
 * vertically in it and lifts the background above the anchor.
 */
using ni.game.based.text;
using ni.ui;
using UnityEngine;

namespace ni.leveleditor
{
    public class LevelEditorObjectInfoPopup : UIWindowBase
    {
        Multiline myInfoMultline;
        TextObject myInfoText;

        public LevelEditorObjectInfoPopup() : base()
        {

        }

        protected override void onCreated()
        {
            base.onCreated();

            myInfoMultline = getChildByName<Multiline>("InfoMultiline");
            myInfoText = getChildByName<TextObject>("InfoText");
        }

        public void setInfoText(string text)
        {
            if (myInfoText != null)
            {
                myInfoText.setTextAsIs(text);

                if (myInfoMultline != null)
                {
                    Bounds bnd = myInfoText.getBounds();
                    myInfoMultline.setPartHeight(2, bnd.size.y);
                    myInfoMultline.applyModifications();

                    myInfoText.gameObject.transform.SetLocalY(-myInfoMultline.getWindowHeight() / 2);
                    // The background is raised by its full height plus 0.32, so the popup sits
                    // above the point it was placed at.
                    myInfoMultline.gameObject.transform.SetLocalY(myInfoMultline.getWindowHeight() + 0.32f);
                }
            }
        }
    } // class LevelEditorObjectInfoPopup
} // namespace ni.leveleditor
