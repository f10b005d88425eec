/*
 * Loads a border window from a data file and stretches it across the 16:9 camera area. loadBorder
 * finds the multiline named multiBorder, sets its texture by name, then calls the onLoadBorder
 * hook, which lays the border out. The same layout runs again on each screen size change, and does
 * nothing while there is no multiline.
 */
using System;
using ni;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.screen;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
    public class UIBorderBase : UIWindowBaseObject
    {
        public static Str PATH_BORDER = Str.create("Data/Windows/Border");

        protected Multiline myMultiline;

        private float myZ = -0.1f;
        
        public UIBorderBase()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            setBorderPosAndSize();
        }

        public void setBorderPosAndSize()
        {
            if (myMultiline != null)
            {
                gameObject.transform.localPosition = new Vector3(CameraUtils.getMinX16x9(), myMultiline.getWindowHeight() / 2f, myZ);
                // Part 2 fills whatever width parts 0, 1 and 3 leave, so the multiline spans the
                // whole 16:9 width: a span of 20 with other parts of 1, 1 and 2 gives part 2 a
                // width of 16.
                myMultiline.setPartWidth(2, CameraUtils.getMaxX16x9() - CameraUtils.getMinX16x9() - myMultiline.getPartWidth(0) - myMultiline.getPartWidth(1) - myMultiline.getPartWidth(3));

                myMultiline.applyModifications();
            }
        }

        public void loadBorder(String name)
        {
            loadFromFile(PATH_BORDER);

            myMultiline = getChildByName<Multiline>("multiBorder");
            if (myMultiline != null)
            {
                myMultiline.setTexture(Str.create("Textures/ui/borders/" + name));
            }

            onLoadBorder();
        }

        protected virtual void onLoadBorder()
        {
            setBorderPosAndSize();
        }
    }
}
