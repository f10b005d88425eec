/*
 * Tooltip that shows a text string. Its content is a tooltip-type window opened from a data file.
 * During setup the text goes into the child TooltipText and part 2 of the main window is sized to
 * fit it. The tooltip is then placed beside its owner, kept inside the view horizontally and
 * animated with a popup jump.
 */
using System;
using ni;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.tween;
using UnityEngine;
using ni.utils.math;
using ni.utils.str;

namespace ni.ui.tooltip
{
    public class TextTooltip : TooltipBase
    {
        private static readonly Str strDataWindows_TextTooltip = Str.create("Data/Windows/TextTooltip");

        protected BaseObject myTooltipOwner;
        protected TextObject myTextObject;

        /// <summary>
        /// Set this before setup; when it is empty, the text, the window size and the text position
        /// are left untouched.
        /// </summary>
        public string myText = String.Empty;

        public TextTooltip()
        {
        }

        protected override BaseObject getContent()
        {
            return Core.windowManager.openWindow<UIWindowBaseObject>(strDataWindows_TextTooltip, WindowType.Tooltip, Vector3.zero);
        }

        protected override void onSetup(BaseObject tooltipOwner)
        {
            myTextObject = getTooltipMainWindow().getChildByName<TextObject>("TooltipText");
            myTooltipOwner = tooltipOwner;

            if (!String.IsNullOrEmpty(myText) && myTextObject != null)
            {
                myTextObject.setText(myText);

                resizeTooltip();

                myTextObject.transform.localPosition = new Vector3(getWindowWidth() / 2f, -getWindowHeight() / 2f, myTextObject.transform.localPosition.z);
            }

            GameObject tooltipGameObject = gameObject;

            tooltipGameObject.gameObject.transform.localPosition = getTooltipPosition();

            Vector3 position = tooltipGameObject.transform.position;
            // The clamp works on the world position after the local position has been set.
            tooltipGameObject.transform.position = position.SetX(clampX(position.x));

            TweenFactory.standardPopupJump(ref tooltipGameObject, tooltipGameObject.transform.localPosition);
        }

        /// <summary>
        /// Caps x at the right edge minus the width, then raises it to at least the left edge,
        /// which wins when the tooltip is wider than the view. With edges at -10 and 10 and a width
        /// of 4, x 8 becomes 6 and x -12 becomes -10.
        /// </summary>
        private float clampX(float x)
        {
            float tRight = Mathf.Min(x, CameraUtils.getRightTopPoint().x - getWindowWidth());
            float tLeft = Mathf.Max(tRight, CameraUtils.getLeftTopPoint().x);
            return tLeft;
        }

        protected virtual void resizeTooltip()
        {
            if (!String.IsNullOrEmpty(myText) && myTextObject != null)
            {
                Bounds tTextObjBounds = myTextObject.getBounds();
                // Part 2 gets 1.2 times the text width, which leaves room around the text, and
                // exactly the text height.
                getTooltipMainWindow().setPartWidth(2, tTextObjBounds.size.x * 1.2f);
                getTooltipMainWindow().setPartHeight(2, tTextObjBounds.size.y);

                applyModifications();
            }
        }

        protected override Vector3 getTooltipPosition()
        {
            // Without an owner, the base position, which is just the offset, is used.
            if (myTooltipOwner != null)
            {
                // Places the tooltip left of the owner's centre and one window height plus 0.1
                // above it, one unit nearer the camera. The owner is drawn by a Renderer on it or below it.
                return new Vector3(-getWindowWidth() / 2f - myTooltipOwner.GetComponentInChildren<Renderer>().bounds.size.x / 2f + myPositionOffset.x,
                                   getWindowHeight() + 0.1f + myPositionOffset.y,
                                   transform.localPosition.z - 1);
            }

            return base.getTooltipPosition();
        }
    }
}
