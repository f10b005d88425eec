/*
 * Base for tooltips built around a multiline named TooltipMainWindow. setup asks the subclass for
 * content, finds that multiline in it, parents the content and then calls onSetup with the owner.
 * Each window geometry getter and setter forwards to the multiline, and returns 0 or does nothing
 * while it is missing, so they take effect only once setup has found it.
 */
using System;
using ni.game.based;
using ni.utils.math;
using UnityEngine;

namespace ni.ui.tooltip
{
    public class TooltipBase : BaseObject, IWindowControl
    {
        /// <summary>
        /// Position used when there is no owner; subclasses also add it to the positions they
        /// compute.
        /// </summary>
        public Vector3 myPositionOffset = Vector3.zero;

        private Multiline myTooltipMainWindow;
        private BaseObject myContent;

        public TooltipBase()
        {
        }

        /// <summary>
        /// Passes the apply on to the main window; before setup it does nothing.
        /// </summary>
        protected override void onApplyModifications()
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.applyModifications();
            }
        }

        public override float getWindowX()
        {
            if (myTooltipMainWindow != null)
            {
                return myTooltipMainWindow.getWindowX();
            }

            return 0;
        }

        public override float getWindowY()
        {
            if (myTooltipMainWindow != null)
            {
                return myTooltipMainWindow.getWindowY();
            }

            return 0;
        }

        public override void setWindowX(float x)
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.setWindowX(x);
            }
        }

        public override void setWindowY(float y)
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.setWindowY(y);
            }
        }

        public override void setWindowWidth(float width)
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.setWindowWidth(width);
            }
        }

        public override void setWindowHeight(float height)
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.setWindowHeight(height);
            }
        }

        public override float getWindowWidth()
        {
            if (myTooltipMainWindow != null)
            {
                return myTooltipMainWindow.getWindowWidth();
            }

            return 0;
        }

        public override float getWindowHeight()
        {
            if (myTooltipMainWindow != null)
            {
                return myTooltipMainWindow.getWindowHeight();
            }

            return 0;
        }

        /// <summary>
        /// The base throws, so any subclass that is used with setup must override this.
        /// </summary>
        protected virtual BaseObject getContent()
        {
            throw new NotImplementedException("Please, override method and provide created object for tooltip content");
        }

        protected virtual void onSetup(BaseObject tooltipOwner)
        {
        }

        protected virtual Vector3 getTooltipPosition()
        {
            return myPositionOffset;
        }

        protected Multiline getTooltipMainWindow()
        {
            return myTooltipMainWindow;
        }

        /// <summary>
        /// A missing TooltipMainWindow is only logged; setup still parents the content and runs
        /// onSetup, and the geometry reads as 0.
        /// </summary>
        public void setup(BaseObject tooltipOwner = null)
        {
            BaseObject content = getContent();
            myTooltipMainWindow = content.getChildByName<Multiline>("TooltipMainWindow");
            
            if (myTooltipMainWindow == null)
            {
                Debug.LogError("TooltipMainWindow was not found for tooltip object");
            }

            // The content is parented before onSetup, so the hook works with content that is
            // already under the tooltip.
            addChild(content);

            onSetup(tooltipOwner);
        }
    }
}
