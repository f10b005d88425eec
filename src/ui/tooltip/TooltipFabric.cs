/*
 * Factory that reports no file loading and creates nothing: createInstance and getType return
 * null, and destroyInstance does nothing.
 */
using System;
using ni.game.based;

namespace ni.ui.tooltip
{
    public class TooltipFabric : IBaseObjectFabric
    {
        public TooltipFabric()
        {
        }

        public bool needLoadFromFile()
        {
            return false;
        }

        public BaseObject createInstance()
        {
            return null;
        }

        public void destroyInstance(BaseObject bo)
        {
        }

        public Type getType()
        {
            return null;
        }
    }
}
