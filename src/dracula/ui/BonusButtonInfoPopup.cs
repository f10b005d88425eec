/*
 * An info popup for a bonus button. Its offsets come from public fields, and the stretchable part
 * of its background follows the text width.
 */
using ni;
using ni.@async;
using ni.utils.str;
using ni.events;
using ni.game.based;
using UnityEngine;
using ni.objectdata;
using ni.ui.es;
using ni.utils;
using ni.leveleditor;
using TMPro;
using ni.ui;

namespace dracula.ui
{
    public class BonusButtonInfoPopup : MapInfoPopup
    {
        public float offsetX;
        public float offsetY = -1.75f;

        public BonusButtonInfoPopup()
        { 
        }
        
        public void setTexts(string text)
        {
            // The text is not set here; it is applied only when the stored delegate runs.
            myUpdateTextsDelegate = () =>
            {
                myText.setText(text, string.Empty);
            };
        }

        protected override float getOffsetY()
        {
            return offsetY;
        }

        protected override float getOffsetX()
        {
            return offsetX;
        }
        
        protected override void setBackSizeAndTextPosition()
        {
            // Example: text 3.0 wide stretches part 2 to 1.92, while text narrower than 1.08 gives
            // 0.
            float newWidth = Mathf.Max(0f, myText.getBounds().size.x - 1.08f);
            myMultilineBack.setPartWidth(2, newWidth);
            myMultilineBack.applyModifications();
            
            myText.transform.localPosition = myText.transform.localPosition.SetX(myMultilineBack.getWindowWidth() / 2f);
        }
    }
}
