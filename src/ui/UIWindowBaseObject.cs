/*
 * Base class for windows. On creation it registers for updates and routes screen size changes to
 * an overridable hook. show and hide queue their Now variants as jobs; showNow and hideNow switch
 * the window on or off, register or unregister it with the window manager, then call onShow or
 * onHide. Loading from data rebuilds three depth layers and reads the window size, which adds a
 * hover collider when non-zero.
 */
using System;
using ni;
using ni.@async;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.screen;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
    public class UIWindowBaseObject : SceneBaseObject
    {
        private BoxCollider myCollider;

        private Vector2 myWindowSize = Vector2.zero;
        /// <summary>
        /// Layer type that showNow passes to the window manager; it stays Popup unless
        /// setWindowType changes it.
        /// </summary>
        private WindowType myWindowType = WindowType.Popup;

        public UIWindowBaseObject()
        {
        }

        public void setWindowType(WindowType windowType = WindowType.Popup)
        {
            myWindowType = windowType;
        }

        protected override void onCreated()
        {
            base.onCreated();

            registerForUpdates();

            listenEvents<ChangeScreenSizeEvent>(onChangeScreenSize, false);
        }

        protected virtual void onShow()
        {
        }

        protected virtual void onHide()
        {
        }

        protected virtual void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
        }

        /// <summary>
        /// Queues showNow as a job instead of calling it directly; hide does the same with hideNow.
        /// </summary>
        public virtual void show()
        {
            Core.jobProcessor.queueJob(0, delegate ()
            {
                showNow();
            }, "show window", false, 0);
        }

        /// <summary>
        /// The order is: activate, register under myWindowType, then onShow, so the hook runs on a
        /// window that is already registered.
        /// </summary>
        public virtual void showNow()
        {
            setActive(true);
            Core.windowManager.addWindow(this, myWindowType);
            onShow();
        }

        public virtual void hideNow()
        {
            setActive(false);
            Core.windowManager.removeWindow(this);
            onHide();
        }

        public virtual void hide()
        {
            Core.jobProcessor.queueJob(0, delegate ()
            {
                hideNow();
            }, "hide window", false, 0);
        }

        /// <summary>
        /// Destroys the current children, builds fresh layers and lets the base read the data
        /// without its own onCreated call. onCreated runs here only after the layer depths and the
        /// window size are set.
        /// </summary>
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // Runs backwards because each DestroyImmediate removes a child at once and would shift
            // the later indices.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform transformForDestroy = transform.GetChild(i);
                DestroyImmediate(transformForDestroy.gameObject);
            }

            prepareStructure();

            base._unSerializeImpl(serializer, false);

            // After loading, the layers sit 0.1 apart instead of the 10 that prepareStructure
            // sets.
            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -0.1f);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -0.2f);

            // A missing size property leaves that axis at 0.
            float xPos = 0;
            if (getPropertyValue("window.size.x")!=null)
            {
                NIMathUtils.TryParse(getPropertyValue("window.size.x").ToString(), out xPos);
            }

            float yPos = 0;
            if (getPropertyValue("window.size.y")!=null)
            {
                NIMathUtils.TryParse(getPropertyValue("window.size.y").ToString(), out yPos);
            }

            setWindowSize(new Vector2(xPos, yPos));

            if (callOnCreate)
            {
                onCreated();
            }
        }

        /// <summary>
        /// A zero size adds no collider and leaves any earlier one in place. Any other size fetches
        /// or adds a zero-depth BoxCollider of that width and height and registers it for hover.
        /// </summary>
        public void setWindowSize(Vector2 size)
        {
            myWindowSize = size;

            if (myWindowSize != Vector2.zero)
            {
                myCollider = gameObject.GetOrCreate<BoxCollider>();
                myCollider.size = new Vector3(getWindowSize().x, getWindowSize().y, 0);

                registerHoverCollider(myCollider);
            }
        }

        /// <summary>
        /// Reads the property as an integer: a parsed non-zero number gives true, while 0 or a
        /// missing key gives false.
        /// </summary>
        protected bool getBoolProperty(String key)
        {
            bool status = false;
            if (getPropertyValue(key) != null)
            {
                int number = 0;
                NIMathUtils.TryParse(getPropertyValue(key).ToString(), out number);
                status = number != 0;
            }

            return status;
        }

        /// <summary>
        /// Creates the three layers from back to front at z 0, -10 and -20.
        /// </summary>
        private void prepareStructure()
        {
            myBackground = createObject<DisplayObject>(null, true);
            myBackground.gameObject.name = "background";
            addChild(myBackground);

            myGridground = createObject<DisplayObject>(null, true);
            myGridground.gameObject.name = "gridground";
            addChild(myGridground);

            myForeground = createObject<DisplayObject>(null, true);
            myForeground.gameObject.name = "foreground";
            addChild(myForeground);

            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -10);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -20);
        }

        /// <summary>
        /// Scales the layer spacing: a mul of 0.01 gives 0, -0.1 and -0.2, the same spacing used
        /// after loading.
        /// </summary>
        public void correctZOrderForLayers(float mul)
        {
            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -10 * mul);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -20 * mul);
        }

        /// <summary>
        /// Changes world x and y only; z stays as it is, so the window keeps its depth.
        /// </summary>
        public virtual void moveTo(Vector3 pos)
        {
            gameObject.transform.position = new Vector3(pos.x, pos.y, gameObject.transform.position.z);
        }

        public override void prepareForEditor(int xSize, int ySize)
        {
            prepareStructure();
        }

        public Vector2  getWindowSize()
        {
            return myWindowSize;
        }
    }
}
