/*
 * Information window with settable head and info text, plus a border control named
 * changePlayerWindowBorder loaded with the border1 texture. A click on the child OK_button runs an
 * optional closed delegate and then destroys the window.
 */
using ni.@async;
using ni.events;
using ni.game.based;
using ni.game.based.ui;

namespace ni.ui
{
    public class UIWindowInfo : UIWindowBaseObject
    {
        private VoidDelegate myClosedDelegate;

        private UIBorderBase myBorder;

        public UIWindowInfo()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();

            NIButton okBtn = getChildByName<NIButton>("OK_button");

            if (okBtn != null)
            {
                okBtn.addListener((btn) =>
                {
                    // Runs before destroy, while the window still exists; with no delegate set,
                    // the click only destroys the window.
                    if (myClosedDelegate != null)
                    {
                        myClosedDelegate();
                    }

                    destroy();
                });
            }

            myBorder = Core.windowManager.createAsControl<UIBorder>("changePlayerWindowBorder");
            addChild(myBorder);
            myBorder.loadBorder("border1");
        }

        public void setHeadText(string text)
        {
            setText("headText", text);
        }

        public void setInfoText(string text)
        {
            setText("infoText", text);
        }

        public void setClosedDelegate(VoidDelegate closedDelegate)
        {
            myClosedDelegate = closedDelegate;
        }
    }
}
