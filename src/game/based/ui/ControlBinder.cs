/*
 * Finds a named child control of a given type under a parent and hands it to a callback once.
 * bindControls can be called repeatedly: it returns at once after a successful bind, does nothing
 * for an empty name, and tries again on each call while the child is not found.
 */
namespace ni.game.based.ui
{
    public class ControlBinder<TControl> where TControl : BaseObject
    {
        public delegate void onBindControlDelegate(TControl ctrl);

        private TControl myControl;
        private BaseObject myParent;
        private string myControlName;
        private onBindControlDelegate myBindDelegate;

        public ControlBinder(BaseObject parent, string controlName, onBindControlDelegate bindDelegate)
        {
            myParent = parent;
            myControlName = controlName;
            myBindDelegate = bindDelegate;
        }

        public bool isBinded()
        {
            return myControl != null;
        }

        public TControl getControl()
        {
            return myControl;
        }

        public void bindControls()
        {
            // Already bound, so the callback is not run a second time.
            if (myControl != null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(myControlName))
            {
                myControl = myParent.getChildByName<TControl>(myControlName);
                if (myControl != null)
                {
                    // Runs only after a successful lookup; a null delegate would throw here.
                    myBindDelegate(myControl);
                }
            }
        }

    }
}
