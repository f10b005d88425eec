/*
 * Error window that destroys itself when its child button CloseButton is clicked; the listener is
 * added in onCreated and is skipped if the button is missing.
 */
using ni.game.based;
using ni.game.based.ui;

namespace ni.ui
{
    public class UIErrorWindow : UIWindowBaseObject
    {
        public UIErrorWindow()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();

            NIButton okBtn = getChildByName<NIButton>("CloseButton");

            if (okBtn != null)
            {
                okBtn.addListener((evt) =>
                {
                    destroy();
                });
            }
        }
    }
}
