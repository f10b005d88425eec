using ni.reflect;
using ni.ui;
using UnityEngine;

namespace ni.game.based.ui
{
    //HowTo:
    // 1. Your new control should derived from UIWindowBaseObject
    // 2. To find children by gameobject name, use method getChildByName<type>() (type - is your preferable control "DropDown","NIButton",etc).
    // 3. Inside your control, you are free use all standard gameobject stuff, like addComponent<..>(), gameObject.transform.parent, etc.
    //HOWTO END
    public class ControlTemplate : UIWindowBaseObject
    {
        public ControlTemplate()
        {

        }
    }
}
