/*
 * Holds one layer of windows in stacking order, with the last entry on top. Adding or removing a
 * window restacks the z of every window, and removal also notifies the window manager. In a modal
 * layer an active window blocks events to the windows below it and makes them inaccessible. A
 * stoppable layer can switch all of its windows off and on.
 */
using System;
using System.Collections.Generic;
using ni.events;
using ni.game;
using ni.game.based;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
    public class WindowsLayer
    {
        private WindowManager myWindowManager;

        /// <summary>
        /// Ordered from bottom to top; a higher index gets a lower z.
        /// </summary>
        private List<BaseObject> myWindows = new List<BaseObject>();

        private float myZOffset;
        private bool myIsModal;
        private bool myStoppable;

        public WindowsLayer(WindowManager windowManager, float zOffset, bool isModal, bool stoppable)
        {
            myWindowManager = windowManager;
            myStoppable = stoppable;
            myZOffset = zOffset;
            myIsModal = isModal;
        }

        public bool isModal()
        {
            return myIsModal;
        }

        public void addWindow(BaseObject window)
        {
            // A duplicate is logged and ignored, and the order stays unchanged.
            if(myWindows.Contains(window))
            {
                Debug.LogError("Window already in WindowManager: " + window.name);
                return;
            }

            myWindows.Add(window);

            window._setWindowLayer(this);

            updateZOffsets();
        }



        public void removeWindow(BaseObject window)
        {
            int index = myWindows.IndexOf(window);
            if (index != -1)
            {
                myWindows.RemoveAt(index);
                updateZOffsets();
            }

            // Called even when the window was not in this layer.
            myWindowManager.afterRemoveWindow();
        }

        /// <summary>
        /// Returns the topmost window that is non-null and active, scanning from the end; returns
        /// null when none is active.
        /// </summary>
        public BaseObject getWindowOnTop()
        {
            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject window = myWindows[i];
                if (window != null && window.isActiveDeeply())
                {
                    return window;
                }
            }

            return null;
        }

        /// <summary>
        /// z steps down by 2 per index from myZOffset: an offset of 0 with three windows gives 0,
        /// -2 and -4.
        /// </summary>
        public void updateZOffsets()
        {
            for (int i = 0; i < myWindows.Count; i++)
            {
                BaseObject window = myWindows[i];
                if (window != null)
                {
                    window.transform.SetZ(myZOffset - i * 2);
                }
            }
        }

        /// <summary>
        /// Counts the active windows above obj. In a modal layer any such window makes obj
        /// inaccessible, while a non-modal layer always allows access. If obj is absent, every
        /// active window counts.
        /// </summary>
        public bool isWindowAccessibleForEvents(BaseObject obj)
        {
            int activeWindowsCount = 0;
            for (int index = myWindows.Count - 1; index >= 0; index--)
            {
                var win = myWindows[index];
                if (win == obj)
                {
                    return !(myIsModal && activeWindowsCount != 0);
                }
                else if (win != null && win.isActiveDeeply())
                {
                    activeWindowsCount++;
                }
            }

            return !(myIsModal && activeWindowsCount != 0);
        }

        /// <summary>
        /// Walks from the top. An isThrough event goes to the topmost window alone, and that
        /// window's result is returned. Otherwise the first active window that handles the event
        /// returns true, and in a modal layer the first active window returns true even if it did
        /// not handle it. An empty layer returns false.
        /// </summary>
        public bool dispatchEvent(WindowEvent _event)
        {
            int activeWindowsCount = 0;

            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject window = myWindows[i];

                if (_event.myIsThrough)
                {
                    return window.dispatchEvent(_event);
                }

                bool isActive = window.isActiveDeeply();
                if (isActive && window.dispatchEvent(_event))
                {
                    return true;
                }
                else if (isActive && isModal())
                {
                    return true;
                }
                else if (isActive)
                {
                    activeWindowsCount++;
                }
            }

            return myIsModal && activeWindowsCount != 0;
        }

        public void removeAllWindows()
        {
            // Runs from the end, so windows that leave the list during destroy do not shift the
            // ones still to visit. A throwing destroy is reported and logged without stopping the
            // loop.
            for (int i = myWindows.Count - 1; i >= 0; --i)
            {
                BaseObject win = myWindows[i];
                if (win != null)
                {
                    if (Core.isParked(win.transform))
                    {
                        continue;
                    }

                    try
                    {
                        win.destroy();
                    }
                    catch (Exception e)
                    {
                        Core.errorManager.registerException(e);
                        Debug.LogError("Object already was destroyed: " + win.GetType().ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Destroys every window with exactly this name; unlike removeAllWindows, it includes
        /// parked windows and does not catch errors.
        /// </summary>
        public void removeWindowsByName(String name)
        {
            for (int i = myWindows.Count - 1; i >= 0; --i)
            {
                BaseObject win = myWindows[i];
                if (win != null)
                {
                    if (win.name == name)
                    {
                        win.destroy();
                    }
                }
            }
        }

        /// <summary>
        /// Has no effect on a non-stoppable layer. Otherwise every window is switched off, and
        /// startUpdatingWindows switches all of them back on, including any that were inactive
        /// before.
        /// </summary>
        public void stopUpdatingWindows()
        {
            if (!myStoppable)
                return;

            for (int i = myWindows.Count - 1; i >= 0; --i)
            {
                BaseObject win = myWindows[i];
                if (win != null)
                {
                    win.setActive(false);
                }
            }
        }

        public void startUpdatingWindows()
        {
            if (!myStoppable)
                return;

            for (int i = myWindows.Count - 1; i >= 0; --i)
            {
                BaseObject win = myWindows[i];
                if (win != null)
                {
                    win.setActive(true);
                }
            }
        }

        /// <summary>
        /// Switches on only the last non-null window and returns true; returns false when there is
        /// no such window.
        /// </summary>
        public bool resetUpdatingWindowsAfterSystemRemoved()
        {
            for (int i = myWindows.Count - 1; i >= 0; --i)
            {
                BaseObject win = myWindows[i];
                if (win != null)
                {
                    win.setActive(true);
                    return true;
                }
            }

            return false;
        }
    }
}
