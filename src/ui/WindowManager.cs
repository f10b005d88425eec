using System;
using System.Collections.Generic;
using ni.events;
using ni.game.based;
using ni.game.tutorial;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
    /// <summary>
    /// Keeps the windows in one layer per WindowType, creates windows (through the fabric
    /// registered for a path, if any), hands WindowEvents to the layers from the top down, and
    /// runs the pointer: each frame it raycasts the mouse through the main camera against the
    /// hover colliders that BaseObjects register, and drives their hover, mouse, drag and wheel
    /// hooks. Keys are reported in _onGUI as KeyDownEvent.
    ///
    /// Pointer rules: the hits are the registered colliders under the mouse whose window is
    /// accessible for events, nearest first; the top collision is the nearest. Every hit object is
    /// hovered and gets mouse down, mouse up and the wheel (a control checks for itself whether it
    /// is on top). The object on top at a left press also gets mouse up wherever the release is,
    /// and the drag: onStartDrag at its first move, then onDrag(delta in world units since the
    /// last frame, mouse in screen pixels), and onStopDrag at the release.
    /// </summary>
    public class WindowManager
    {
        /// <summary>
        /// The layers from the bottom up, indexed by WindowType: depth (each window 2 nearer than
        /// the one below it) and whether an active window there blocks the layers below.
        /// </summary>
        private static readonly float[] myLayerZOffsets = { 900f, 500f, 300f, 9f, 5f, 1f, -7f };
        private static readonly bool[] myModalLayers = { false, false, true, true, true, false, false };

        /// <summary>
        /// Large enough to cover the screen at any camera size.
        /// </summary>
        private const float FOG_SCREEN_SIZE = 1000f;

        private List<WindowsLayer> myLayers = new List<WindowsLayer>();
        private Dictionary<BaseObject, WindowsLayer> myWindowLayers = new Dictionary<BaseObject, WindowsLayer>();
        private Dictionary<Str, IBaseObjectFabric> myFabrics = new Dictionary<Str, IBaseObjectFabric>();
        private Dictionary<Collider, BaseObject> myColliders = new Dictionary<Collider, BaseObject>();

        private FogScreen myFogScreen;

        private int myRaycastFrame = -1;
        private List<RaycastHit> myHits = new List<RaycastHit>();
        private RaycastHit myTopCollision;

        private List<BaseObject> myHovered = new List<BaseObject>();
        private BaseObject myPressed;
        private bool myIsDragging;
        private Vector3 myLastMousePoint;

        private static KeyCode[] myKeys;

        public WindowManager()
        {
            foreach (WindowType type in Enum.GetValues(typeof(WindowType)))
            {
                myLayers.Add(new WindowsLayer(this, myLayerZOffsets[(int)type], myModalLayers[(int)type], false));
            }

            Core.eventRouter.registerListener<WindowEvent>(onWindowEvent);
        }

        ////////////////////////////////////////
        // creating windows
        ////////////////////////////////////////

        /// <summary>
        /// Windows created for path come from this fabric instead of the requested type.
        /// </summary>
        public void registerWindowFabric(Str path, IBaseObjectFabric fabric)
        {
            myFabrics[path] = fabric;
        }

        /// <summary>
        /// A new window object for path, not loaded and in no layer: made by the path's fabric, or
        /// else as a component of the given type on a new object.
        /// </summary>
        public UIWindowBaseObject addWindowAsComponent(Str path, Type type)
        {
            IBaseObjectFabric fabric;
            if (myFabrics.TryGetValue(path, out fabric))
            {
                return fabric.createInstance() as UIWindowBaseObject;
            }
            return new GameObject(path.String).AddComponent(type) as UIWindowBaseObject;
        }

        /// <summary>
        /// Creates the window for path, loads it from the file of that path (unless its fabric
        /// says not to) and puts it in the layer of type, where its onCreated placed it.
        /// </summary>
        public T openWindow<T>(Str path, WindowType type) where T : UIWindowBaseObject
        {
            IBaseObjectFabric fabric;
            bool load = !myFabrics.TryGetValue(path, out fabric) || fabric.needLoadFromFile();

            UIWindowBaseObject window = addWindowAsComponent(path, typeof(T));
            if (load)
            {
                window.loadFromFile(path);
            }
            window.setWindowType(type);
            addWindow(window, type);
            return window as T;
        }

        /// <summary>
        /// As openWindow(path, type), then moves the window to pos.
        /// </summary>
        public T openWindow<T>(Str path, WindowType type, Vector3 pos) where T : UIWindowBaseObject
        {
            T window = openWindow<T>(path, type);
            window.moveTo(pos);
            return window;
        }

        /// <summary>
        /// A new named object of type T, not loaded and in no layer; the caller loads or fills it.
        /// </summary>
        public T createAsControl<T>(string name) where T : BaseObject
        {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>
        /// A control built from the window file at templatePath.
        /// </summary>
        public T loadWindowControl<T>(string templatePath) where T : BaseObject
        {
            UIWindowBaseObject control = createAsControl<UIWindowBaseObject>(templatePath);
            control.loadFromFile(Str.create(templatePath));
            return control as T;
        }

        ////////////////////////////////////////
        // layers
        ////////////////////////////////////////

        /// <summary>
        /// Puts the window on top of the layer of type, taking it out of another layer first.
        /// </summary>
        public void addWindow(BaseObject window, WindowType type)
        {
            WindowsLayer layer = myLayers[(int)type];
            WindowsLayer oldLayer;
            if (myWindowLayers.TryGetValue(window, out oldLayer) && oldLayer != layer)
            {
                removeWindow(window);
            }

            myWindowLayers[window] = layer;
            layer.addWindow(window);
        }

        public void removeWindow(BaseObject window)
        {
            WindowsLayer layer;
            if (myWindowLayers.TryGetValue(window, out layer))
            {
                myWindowLayers.Remove(window);
                layer.removeWindow(window);
            }
        }

        /// <summary>
        /// Destroys every window that is not parked, as at a scene change.
        /// </summary>
        public void removeAllWindows()
        {
            foreach (WindowsLayer layer in myLayers)
            {
                layer.removeAllWindows();
            }

            foreach (BaseObject window in new List<BaseObject>(myWindowLayers.Keys))
            {
                if (window == null || !Core.isParked(window.transform))
                {
                    removeWindow(window);
                }
            }
        }

        /// <summary>
        /// Called by a layer after it removed a window: the window now on top is told so.
        /// </summary>
        public void afterRemoveWindow()
        {
            for (int i = myLayers.Count - 1; i >= 0; i--)
            {
                BaseObject window = myLayers[i].getWindowOnTop();
                if (window != null)
                {
                    window.onWindowOnTopEvent();
                    return;
                }
            }
        }

        /// <summary>
        /// False when an active window of a modal layer lies above the window, in its own layer
        /// or in a higher one. An object in no layer is blocked by any modal layer with an active
        /// window.
        /// </summary>
        public bool isWindowAccessibleForEvents(BaseObject window)
        {
            WindowsLayer ownLayer;
            myWindowLayers.TryGetValue(window, out ownLayer);
            for (int i = myLayers.Count - 1; i >= 0; i--)
            {
                WindowsLayer layer = myLayers[i];
                if (layer == ownLayer)
                {
                    return layer.isWindowAccessibleForEvents(window);
                }
                if (!layer.isWindowAccessibleForEvents(window))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The fog blocks the pointer for everything under the System layer until it is removed.
        /// It is made once and parked, so scene changes keep it.
        /// </summary>
        public void addFogScreen()
        {
            if (myFogScreen == null)
            {
                myFogScreen = BaseObject.createObject<FogScreen>();
                myFogScreen.name = "FogScreen";
                myFogScreen.setWindowSize(new Vector2(FOG_SCREEN_SIZE, FOG_SCREEN_SIZE));
                myFogScreen.setWindowType(WindowType.System);
                Core.park(myFogScreen.transform);
            }
            if (!myWindowLayers.ContainsKey(myFogScreen))
            {
                myFogScreen.showNow();
            }
        }

        public void removeFogScreen()
        {
            if (myFogScreen != null && myWindowLayers.ContainsKey(myFogScreen))
            {
                myFogScreen.hideNow();
            }
        }

        /// <summary>
        /// The first layer from the top that takes the event ends its way. An event that no layer
        /// takes, aimed at an object in no window, is dispatched as it is.
        /// </summary>
        private void onWindowEvent(WindowEvent evt)
        {
            for (int i = myLayers.Count - 1; i >= 0; i--)
            {
                if (myLayers[i].dispatchEvent(evt))
                {
                    return;
                }
            }

            Component target = evt.Target as Component;
            if (target == null || findWindow(target.transform) == null)
            {
                evt.dispatch();
            }
        }

        ////////////////////////////////////////
        // pointer
        ////////////////////////////////////////

        /// <summary>
        /// Called by a BaseObject for its hover collider, so the pointer reaches it.
        /// </summary>
        public void registerCollider(Collider collider, BaseObject owner)
        {
            myColliders[collider] = owner;
        }

        public void unRegisterCollider(Collider collider)
        {
            myColliders.Remove(collider);
        }

        /// <summary>
        /// The object that registered the collider; null for another collider.
        /// </summary>
        public BaseObject getRegisteredCollider(Collider collider)
        {
            BaseObject owner = null;
            if (collider != null)
            {
                myColliders.TryGetValue(collider, out owner);
            }
            return owner;
        }

        /// <summary>
        /// The nearest hit under the mouse this frame; its collider is null when there is none.
        /// </summary>
        public RaycastHit getTopCollision()
        {
            raycast();
            return myTopCollision;
        }

        public bool isRaycastHitsEmpty()
        {
            raycast();
            return myHits.Count == 0;
        }

        /// <summary>
        /// The mouse in screen pixels, origin at the bottom left.
        /// </summary>
        public Vector3 getMousePoint()
        {
            return Input.mousePosition;
        }

        /// <summary>
        /// A left or right mouse button went down this frame.
        /// </summary>
        public bool isAnyClicked()
        {
            return Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1);
        }

        public bool isLBPressed()
        {
            return Input.GetMouseButton(0);
        }

        public bool isKeyPressed(KeyCode key)
        {
            return Input.GetKey(key);
        }

        public bool isAnyControlPressed()
        {
            return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        }

        public bool isAnyShiftPressed()
        {
            return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        }

        public bool isAnyAltPressed()
        {
            return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
        }

        /// <summary>
        /// Each frame: drops destroyed windows and colliders, then runs hover, the mouse buttons
        /// (firing MouseClickEvent for a left or right press), the drag and the wheel.
        /// </summary>
        public void _tick()
        {
            removeDestroyed();
            raycast();

            List<BaseObject> hovered = new List<BaseObject>();
            foreach (RaycastHit hit in myHits)
            {
                BaseObject owner = getRegisteredCollider(hit.collider);
                if (owner != null && !hovered.Contains(owner))
                {
                    hovered.Add(owner);
                }
            }
            foreach (BaseObject owner in myHovered)
            {
                if (owner != null && !hovered.Contains(owner))
                {
                    owner._onHoverLeave();
                }
            }
            foreach (BaseObject owner in hovered)
            {
                if (owner != null && !myHovered.Contains(owner))
                {
                    owner._onHoverEnter();
                }
            }
            myHovered = hovered;

            processMouseDown(0, hovered);
            processMouseDown(1, hovered);
            processDrag();
            processMouseUp(0, hovered);
            processMouseUp(1, hovered);

            float wheel = Input.mouseScrollDelta.y;
            if (wheel != 0f)
            {
                foreach (BaseObject owner in hovered)
                {
                    if (owner != null)
                    {
                        owner._onMouseWheel(wheel);
                    }
                }
            }
        }

        private void processMouseDown(int button, List<BaseObject> hovered)
        {
            if (!Input.GetMouseButtonDown(button))
            {
                return;
            }

            bool isRButton = button == 1;
            if (!isRButton)
            {
                myPressed = getRegisteredCollider(myTopCollision.collider);
                myIsDragging = false;
                myLastMousePoint = Input.mousePosition;
            }
            foreach (BaseObject owner in hovered)
            {
                if (owner != null)
                {
                    owner._onMouseDown(isRButton);
                }
            }
            Core.eventRouter.fireEvent(new MouseClickEvent(!isRButton));
        }

        private void processDrag()
        {
            Vector3 mousePoint = Input.mousePosition;
            if (myPressed == null || !Input.GetMouseButton(0) || mousePoint == myLastMousePoint)
            {
                return;
            }

            if (!myIsDragging)
            {
                myIsDragging = true;
                myPressed._onStartDrag();
            }
            Camera camera = Core.mainCamera;
            if (myPressed != null && camera != null)
            {
                Vector3 delta = camera.ScreenToWorldPoint(mousePoint) - camera.ScreenToWorldPoint(myLastMousePoint);
                myPressed._onDrag(delta, mousePoint);
            }
            myLastMousePoint = mousePoint;
        }

        private void processMouseUp(int button, List<BaseObject> hovered)
        {
            if (!Input.GetMouseButtonUp(button))
            {
                return;
            }

            bool isRButton = button == 1;
            foreach (BaseObject owner in hovered)
            {
                if (owner != null)
                {
                    owner._onMouseUp(isRButton);
                }
            }
            if (isRButton)
            {
                return;
            }

            if (myPressed != null && !hovered.Contains(myPressed))
            {
                myPressed._onMouseUp(false);
            }
            if (myPressed != null && myIsDragging)
            {
                myPressed._onStopDrag();
            }
            myPressed = null;
            myIsDragging = false;
        }

        /// <summary>
        /// Fires KeyDownEvent for every key that went down this frame, as keys reach the GUI.
        /// </summary>
        public void _onGUI()
        {
            if (myKeys == null)
            {
                List<KeyCode> keys = new List<KeyCode>();
                foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                {
                    if (key != KeyCode.None && key < KeyCode.Mouse0 && !keys.Contains(key))
                    {
                        keys.Add(key);
                    }
                }
                myKeys = keys.ToArray();
            }

            if (!Input.anyKeyDown)
            {
                return;
            }
            foreach (KeyCode key in myKeys)
            {
                if (Input.GetKeyDown(key))
                {
                    Core.eventRouter.fireEvent(new KeyDownEvent(key));
                }
            }
        }

        /// <summary>
        /// Once a frame: the registered colliders under the mouse of accessible, active objects,
        /// nearest first.
        /// </summary>
        private void raycast()
        {
            if (myRaycastFrame == Time.frameCount)
            {
                return;
            }
            myRaycastFrame = Time.frameCount;
            myHits.Clear();
            myTopCollision = default(RaycastHit);

            Camera camera = Core.mainCamera;
            if (camera == null)
            {
                return;
            }

            RaycastHit[] hits = Physics.RaycastAll(camera.ScreenPointToRay(Input.mousePosition));
            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            foreach (RaycastHit hit in hits)
            {
                BaseObject owner;
                if (myColliders.TryGetValue(hit.collider, out owner) && owner != null && owner.isActiveDeeply() && isAccessible(owner))
                {
                    myHits.Add(hit);
                }
            }
            if (myHits.Count > 0)
            {
                myTopCollision = myHits[0];
            }
        }

        /// <summary>
        /// An object is as accessible as the window that holds it, or as itself in no window.
        /// </summary>
        private bool isAccessible(BaseObject owner)
        {
            BaseObject window = findWindow(owner.transform);
            return isWindowAccessibleForEvents(window != null ? window : owner);
        }

        /// <summary>
        /// The nearest object at or above transform that is a window in a layer.
        /// </summary>
        private BaseObject findWindow(Transform transform)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                BaseObject baseObject = t.GetComponent<BaseObject>();
                if (baseObject != null && myWindowLayers.ContainsKey(baseObject))
                {
                    return baseObject;
                }
            }
            return null;
        }

        private void removeDestroyed()
        {
            foreach (BaseObject window in new List<BaseObject>(myWindowLayers.Keys))
            {
                if (window == null)
                {
                    removeWindow(window);
                }
            }

            List<Collider> deadColliders = null;
            foreach (KeyValuePair<Collider, BaseObject> pair in myColliders)
            {
                if (pair.Key == null || pair.Value == null)
                {
                    if (deadColliders == null)
                    {
                        deadColliders = new List<Collider>();
                    }
                    deadColliders.Add(pair.Key);
                }
            }
            if (deadColliders != null)
            {
                foreach (Collider collider in deadColliders)
                {
                    myColliders.Remove(collider);
                }
            }
        }
    }
}
