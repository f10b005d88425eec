/*
 * Adds a top sprite to the border and centres it on the border's multiline. After the base
 * onLoadBorder sizes the multiline, the sprite is created as a child of the multiline and placed.
 * On a screen size change the base resizes the border first, and then the sprite is re-centred on
 * the new width.
 */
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
    public class UIBorder : UIBorderBase
    {
        private SpriteObject myTopElement;

        public UIBorder()
        {

        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            base.onChangeScreenSize(evt);

            // This must follow the base call so that the width it reads is the resized one.
            setTopElementPos();
        }

        private void setTopElementPos()
        {
            if (myTopElement != null)
            {
                myTopElement.transform.localPosition = new Vector3(NIMathUtils.truncate2digits(myMultiline.getWindowWidth() / 2f), -myTopElement.getSize().y / 2f, -0.01f);
            }
        }

        protected override void onLoadBorder()
        {
            base.onLoadBorder();

            if (myMultiline != null)
            {
                myTopElement = createObject<SpriteObject>(null, true);
                myTopElement.setSprite(Str.create("Textures/ui/top0"));

                myMultiline.addChild(myTopElement);

                setTopElementPos();
            }
        }
    }
}
