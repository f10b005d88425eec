/*
 * Shows a tooltip with a line of text, sized to fit and placed near the first tutorial target
 * object. Setup sizes the box from its text and centres the text inside it. It then places the box
 * a set distance from the target, in the direction of the screen corner farthest from that target,
 * and keeps it inside the camera bounds. setBoxText and setTargetDistance must be called before
 * setup to affect the result.
 */
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.game.tutorial;
using ni.tween;
using ni.ui;
using ni.ui.tooltip;
using ni.utils.str;
using UnityEngine;

namespace ni.game.briefings
{
    public class DialogBox : TooltipBase
    {
        private string myText;
        private static readonly Str strDialogTooltipPath = Str.create("Data/Windows/DialogTooltip");
        
        private TextObjectTMP myTooltipText;
        private Multiline myTooltip;
        /// <summary>
        /// Distance in world units from the target to the box centre; 7 unless setTargetDistance
        /// changes it.
        /// </summary>
        private float myTargetToBoxDistance = 7;
        
        public DialogBox()
        {
        }

        /// <summary>
        /// Builds the tooltip content from the DialogTooltip window file.
        /// </summary>
        protected override BaseObject getContent()
        {
            UIWindowBaseObject dialog = Core.windowManager.createAsControl<UIWindowBaseObject>(strDialogTooltipPath.String);
            dialog.loadFromFile(strDialogTooltipPath);
            return dialog;
        }
        
        /// <summary>
        /// Registering for updates makes onUpdateEvent run, which keeps the box at Z -1 on every
        /// update.
        /// </summary>
        protected override void onCreated()
        {
            base.onCreated();
            registerForUpdates();
        }
        
        public void setBoxText(string text)
        {
            myText = text;
        }
        
        public void setTargetDistance(float distance)
        {
            myTargetToBoxDistance = distance;
        }
        
        /// <summary>
        /// Returns the position of the first non-null tutorial object, or the origin when every
        /// entry is null.
        /// </summary>
        private Vector3 getFirstTargetPosition()
        {
            for (int i = 0; i < TutorialManager.getObjects().Count; i++)
            {
                GameObject targetGameObject = TutorialManager.getObjects()[i];
                if (targetGameObject != null)
                {
                    return targetGameObject.transform.position;
                }
            }
            return Vector3.zero;
        }
        
        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            transform.SetZ(-1f);
        }
        
        /// <summary>
        /// Text is only set when myText is non-empty and the main window exists. The box is then
        /// resized around the text before it is positioned, because positioning uses the window
        /// size.
        /// </summary>
        protected override void onSetup(BaseObject tooltipOwner)
        {
            myTooltipText = this.getChildByName<TextObjectTMP>("TooltipText");
            myTooltip = getTooltipMainWindow();
            if (!string.IsNullOrEmpty(myText) && myTooltip != null)
            {
                myTooltipText.setText(myText, string.Empty);
            }
            resizeBox();
            // Places the text at the centre of the box, whose local origin is its top-left corner;
            // hence the negative Y.
            myTooltipText.transform.localPosition = new Vector3(getWindowWidth() / 2, -getWindowHeight() / 2, myTooltipText.transform.localPosition.z);
            
            setBoxPosition();
            GameObject go = myTooltip.gameObject;
            TweenFactory.standardPopupJump(ref go, myTooltip.transform.localPosition);
        }

        private void resizeBox()
        {
            // Part 2 grows with the text: its width is the text width minus 1.16 and its height is
            // the text height minus 0.42, both floored at 0. Example: text 5 wide and 1 high gives
            // a part 3.84 wide and 0.58 high.
            float width = Mathf.Max(0, Mathf.Max(myTooltipText.getTextWidth() - 1.16f));
            myTooltip.setPartWidth(2, width);
            myTooltip.setPartHeight(2, Mathf.Max(myTooltipText.getTextHeight() - 0.42f, 0));
            applyModifications();
        }
        
        /// <summary>
        /// Example: a target at (3, 2) with bounds X -10 to 10 and Y -5 to 5 has its farthest
        /// corner at (-10, -5). The direction is (-13, -7) normalized, about (-0.88, -0.47), so at
        /// distance 7 the box centre is about (-3.2, -1.3) before clamping.
        /// </summary>
        private void setBoxPosition()
        {
            if (TutorialManager.getObjects().Count == 0)
            {
                setBoxPosition(0, 0);
            }
            else
            {
                Vector3 targetPosition = getFirstTargetPosition();
                Vector3 boxPos = getOutermostPoint(targetPosition);
                Vector3 dir = (boxPos - targetPosition).normalized;
                Vector3 finalPos = targetPosition + dir * myTargetToBoxDistance;
                setBoxPosition(finalPos.x, finalPos.y);
            }
        }
        
        /// <summary>
        /// Picks the camera-bound corner with the greatest squared distance from the target; ties
        /// keep the earlier corner because the comparison is strict.
        /// </summary>
        private Vector3 getOutermostPoint(Vector3 target)
        {
            Vector3[] v = new[] { new Vector3(CameraUtils.getMinX21x9(), CameraUtils.getMinY(), target.z)
                , new Vector3(CameraUtils.getMinX21x9(), CameraUtils.getMaxY(), target.z),
                new Vector3(CameraUtils.getMaxX21x9(), CameraUtils.getMinY(), target.z),
                new Vector3(CameraUtils.getMaxX21x9(), CameraUtils.getMaxY(), target.z) };
            Vector3 maxPoint = v[0];
            float maxSqrMagnitude = 0;
            for (int i = 0; i < v.Length; i++)
            {
                float currentSqrMag = (target - v[i]).sqrMagnitude;
                if (currentSqrMag > maxSqrMagnitude)
                {
                    maxSqrMagnitude= currentSqrMag;
                    maxPoint = v[i];
                }
            }

            return maxPoint;
        }
        
        private void setBoxPosition(float x, float y)
        {
            // Clamps the centre so the whole box stays within the 21x9 X bounds and the camera Y
            // bounds.
            x = Mathf.Clamp(x, (CameraUtils.getMinX21x9() + getWindowWidth() / 2), (CameraUtils.getMaxX21x9() - getWindowWidth() / 2) );
            y = Mathf.Clamp(y, (CameraUtils.getMinY() + getWindowHeight() / 2), (CameraUtils.getMaxY() - getWindowHeight() / 2) );
            // The transform goes at the box's top-left corner, half a width left of and half a
            // height above the clamped centre.
            transform.position = transform.position.SetX(x - getWindowWidth()/2).SetY(y + getWindowHeight()/2);
            
        }
    }
}
