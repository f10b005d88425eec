using System;
using System.Collections.Generic;
using ni.@async;
using ni.ee;
using ni.events;
using ni.game.based.text;
using ni.game.logic;
using ni.serialization;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ni.game.based
{
	/// <summary>
	/// Root of every window, control, level and visible object: a MonoBehaviour that owns its
	/// GameObject, its child objects, its destroy handlers and event listeners, and is built from
	/// and saved to JSON.
	/// A saved object holds "class" (the full type name), "name" (the GameObject's name), a
	/// "transform" block, "myWindowWidth"/"myWindowHeight", "active" false when it starts hidden, a
	/// "features" array (the FeatureObject components on its GameObject) and a "children" array;
	/// each child is created by reflection from its "class".
	/// Window coordinates run y-down from the top-left: setWindowY(y) puts the object at local y = -y.
	/// The hover collider is registered with the window manager, which drives the pointer hooks
	/// through the public _onHoverEnter, _onMouseDown, _onDrag... entry points.
	/// </summary>
	public class BaseObject : MonoBehaviour, IWindowControl
	{
		/// <summary>
		/// Read by the window manager: hover hits test the texture's alpha, not only the collider.
		/// </summary>
		public bool useAlphaWithCollider;
		/// <summary>
		/// False hides the object's animation outside the editor.
		/// </summary>
		public bool enableAtRuntime = true;
		public bool stopAnimation;

		private bool myIsAlive = true;
		private bool myIsDontSave;
		private bool myIsRegisteredForUpdates;
		private bool myIsMouseHovered;
		private float myWindowWidth;
		private float myWindowHeight;
		private Collider myHoverCollider;
		private BaseObject myWindowEventsHandler;
		private WindowsLayer myWindowLayer;
		private Entity myEntity;
		private readonly Hook myDestroyHandlers = new Hook();
		private readonly List<IListenerHolder> myListeners = new List<IListenerHolder>();
		private VoidDelegate myHoverEnterDelegates;
		private VoidDelegate myHoverLeaveDelegates;
		private VoidDelegate myRaycastEnterDelegates;
		private VoidDelegate myRaycastLeaveDelegates;

		protected EventRouter eventRouter
		{
			get { return Core.eventRouter; }
		}

		protected JobProcessor gameplayProcessor
		{
			get { return Core.gameplayProcessor; }
		}

		protected LogicManager logicManager
		{
			get { return Core.logicManager; }
		}

		////////////////////////////////////////
		// creation
		////////////////////////////////////////

		/// <summary>
		/// Creates a GameObject named name (the class name when null) holding a new T, added through
		/// AddComponent so protected constructors work too, and runs its onCreated. Objects built
		/// with dontSave are left out when their parent is saved.
		/// </summary>
		public static T createObject<T>(string name = null, bool dontSave = false) where T : BaseObject
		{
			T result = new GameObject(name ?? typeof(T).Name).AddComponent<T>();
			result.myIsDontSave = dontSave;
			result.onCreated();
			return result;
		}

		/// <summary>
		/// Lets code outside the class run onCreated, e.g. after building an object in the editor.
		/// </summary>
		public void explicitOnCreated()
		{
			onCreated();
		}

		protected virtual void onCreated()
		{
		}

		public T addComponent<T>() where T : Component
		{
			return gameObject.AddComponent<T>();
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public BaseObject getBaseObject()
		{
			return this;
		}

		/// <summary>
		/// The entity bound to this object, created and added to the entity engine on first use and
		/// removed when the object is destroyed.
		/// </summary>
		public Entity getEntity()
		{
			if (myEntity == null)
			{
				myEntity = Core.entityEngine.createEntity();
				Core.entityEngine.addEntity(myEntity);
			}

			return myEntity;
		}

		////////////////////////////////////////
		// children
		////////////////////////////////////////

		/// <summary>
		/// The child keeps its local position, rotation and scale.
		/// </summary>
		public void addChild(BaseObject child)
		{
			child.transform.SetParent(transform, false);
		}

		public void addChild(BaseObject child, Vector3 localPosition)
		{
			child.transform.SetParent(transform, false);
			child.transform.localPosition = localPosition;
		}

		public void addChild(GameObject child)
		{
			child.transform.SetParent(transform, false);
		}

		/// <summary>
		/// Adds a control at this window's top-left origin; the caller then places it with
		/// setWindowX/Y.
		/// </summary>
		public void addWindowChild(BaseObject child)
		{
			addChild(child, Vector3.zero);
		}

		public void setParent(GameObject parent)
		{
			transform.SetParent(parent == null ? null : parent.transform, false);
		}

		/// <summary>
		/// Depth-first search of all descendants, inactive ones included; null when none has the
		/// name and a T.
		/// </summary>
		public T getChildByName<T>(string childName) where T : Component
		{
			return findChild<T>(transform, childName);
		}

		private static T findChild<T>(Transform parent, string childName) where T : Component
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == childName)
				{
					T component = child.GetComponent<T>();
					if (component != null)
					{
						return component;
					}
				}

				T found = findChild<T>(child, childName);
				if (found != null)
				{
					return found;
				}
			}

			return null;
		}

		/// <summary>
		/// Depth-first search below root; a null root searches the active objects of the scene.
		/// </summary>
		public static Transform findChildByNameDeep(Transform root, string childName)
		{
			if (root == null)
			{
				GameObject go = GameObject.Find(childName);
				return go == null ? null : go.transform;
			}

			return findChild<Transform>(root, childName);
		}

		public static void setLayerDeep(Transform root, int layer)
		{
			root.setLayerDeep(layer);
		}

		/// <summary>
		/// The nearest window above this object, not counting the object itself.
		/// </summary>
		public UIWindowBaseObject getParentWindow()
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIWindowBaseObject window = t.GetComponent<UIWindowBaseObject>();
				if (window != null)
				{
					return window;
				}
			}

			return null;
		}

		/// <summary>
		/// The names of the enclosing windows and of this object joined by "/", e.g.
		/// "mainMenuStandard/PlayButton".
		/// </summary>
		public string getFullnameAsWindowControl()
		{
			UIWindowBaseObject window = getParentWindow();
			return window == null ? name : window.getFullnameAsWindowControl() + "/" + name;
		}

		public void _setWindowLayer(WindowsLayer layer)
		{
			myWindowLayer = layer;
		}

		////////////////////////////////////////
		// texts
		////////////////////////////////////////

		/// <summary>
		/// Sets the localised text of the descendant text object named childName.
		/// </summary>
		public void setText(string childName, string text, string value = null)
		{
			TextObject textObject = getTextChild(childName);
			if (textObject != null)
			{
				textObject.setText(text, value);
			}
		}

		public void setTextAsIs(string childName, string text)
		{
			TextObject textObject = getTextChild(childName);
			if (textObject != null)
			{
				textObject.setTextAsIs(text);
			}
		}

		private TextObject getTextChild(string childName)
		{
			TextObject textObject = getChildByName<TextObject>(childName);
			if (textObject == null)
			{
				Debug.LogError("Text object not found: " + childName + " in " + name);
			}

			return textObject;
		}

		////////////////////////////////////////
		// lifetime
		////////////////////////////////////////

		/// <summary>
		/// False once destroy has been called, even before the GameObject is gone at the end of the
		/// frame.
		/// </summary>
		public bool isAlive()
		{
			return myIsAlive && this != null;
		}

		/// <summary>
		/// Tears down this object and every object below it at once (destroy handlers, listeners,
		/// hover collider, entity), parents before children, then destroys the GameObject at the end
		/// of the frame. A handler that moves a child elsewhere (e.g. back to a pool) keeps that child
		/// alive.
		/// </summary>
		public void destroy()
		{
			if (!myIsAlive)
			{
				return;
			}

			tearDownDeep(transform);
			Destroy(gameObject);
		}

		/// <summary>
		/// Destroys an engine object at the end of the frame (or after delay seconds); a GameObject's
		/// objects are torn down first, as in destroy().
		/// </summary>
		public static void destroy(Object obj, float delay = 0)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				tearDownDeep(go.transform);
			}

			Destroy(obj, delay);
		}

		private static void tearDownDeep(Transform root)
		{
			foreach (BaseObject baseObject in root.GetComponents<BaseObject>())
			{
				baseObject.tearDown();
			}

			Transform[] children = new Transform[root.childCount];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = root.GetChild(i);
			}

			foreach (Transform child in children)
			{
				if (child != null && child.parent == root)
				{
					tearDownDeep(child);
				}
			}
		}

		private void tearDown()
		{
			if (!myIsAlive)
			{
				return;
			}

			myIsAlive = false;
			onDestroyEvent();
			myDestroyHandlers.processHandlers();

			for (int i = 0; i < myListeners.Count; i++)
			{
				myListeners[i].unlisten();
			}

			myListeners.Clear();
			clearHoverCollider();
			myIsRegisteredForUpdates = false;

			if (myEntity != null)
			{
				Core.entityEngine.removeEntity(myEntity);
				myEntity = null;
			}
		}

		/// <summary>
		/// Unity message: an object destroyed without destroy() (with its parent, or by
		/// DestroyImmediate) is torn down here.
		/// </summary>
		private void OnDestroy()
		{
			tearDown();
		}

		protected virtual void onDestroyEvent()
		{
		}

		/// <summary>
		/// Handlers run in the order added when the object is destroyed; a key lets one be taken back
		/// with getHandlerAndRemove.
		/// </summary>
		public void addDestroyHandler(HookHandler handler, Str key = null)
		{
			myDestroyHandlers.addHandler(handler, key);
		}

		public HookHandler getHandlerAndRemove(Str key)
		{
			return myDestroyHandlers.getHandlerAndRemove(key);
		}

		public void removeDestroyHandler(HookHandler handler)
		{
			myDestroyHandlers.removeHandler(handler);
		}

		/// <summary>
		/// Registers with Core.eventRouter; the listener is removed when this object is destroyed.
		/// </summary>
		public IListenerHolder listenEvents<T>(EventCallback<T> callback, bool weak = false) where T : AbstractEvent
		{
			IListenerHolder holder = Core.eventRouter.registerListener(callback, weak);
			myListeners.Add(holder);
			return holder;
		}

		////////////////////////////////////////
		// activity and updates
		////////////////////////////////////////

		public void setActive(bool isActive)
		{
			gameObject.SetActive(isActive);
			onSetActive(isActive);
		}

		protected virtual void onSetActive(bool isActive)
		{
		}

		/// <summary>
		/// Alive and active together with all its parents.
		/// </summary>
		public bool isActiveDeeply()
		{
			return isAlive() && gameObject.activeInHierarchy;
		}

		/// <summary>
		/// From now on onUpdateEvent runs every frame while the object is active.
		/// </summary>
		public void registerForUpdates()
		{
			myIsRegisteredForUpdates = true;
		}

		public void unRegisterForUpdates()
		{
			myIsRegisteredForUpdates = false;
		}

		/// <summary>
		/// Unity message, once a frame for an active object.
		/// </summary>
		private void Update()
		{
			if (myIsRegisteredForUpdates && myIsAlive)
			{
				_update();
			}
		}

		public void _update()
		{
			onUpdateEvent();
		}

		protected virtual void onUpdateEvent()
		{
		}

		public void applyModifications()
		{
			onApplyModifications();
		}

		protected virtual void onApplyModifications()
		{
		}

		////////////////////////////////////////
		// window geometry (y-down from the top-left)
		////////////////////////////////////////

		public virtual float getWindowX()
		{
			return transform.localPosition.x;
		}

		public virtual float getWindowY()
		{
			return getParentWindowTop() - transform.localPosition.y;
		}

		public virtual void setWindowX(float x)
		{
			Vector3 position = transform.localPosition;
			transform.localPosition = new Vector3(x, position.y, position.z);
		}

		public virtual void setWindowY(float y)
		{
			Vector3 position = transform.localPosition;
			transform.localPosition = new Vector3(position.x, getParentWindowTop() - y, position.z);
		}

		/// <summary>
		/// The local y of this window's top edge, where its children's window y is 0.
		/// </summary>
		protected virtual float getWindowTop()
		{
			return 0;
		}

		private float getParentWindowTop()
		{
			BaseObject parent = transform.parent == null ? null : transform.parent.GetComponent<BaseObject>();
			return parent == null ? 0 : parent.getWindowTop();
		}

		public virtual float getWindowWidth()
		{
			return myWindowWidth;
		}

		public virtual float getWindowHeight()
		{
			return myWindowHeight;
		}

		public virtual void setWindowWidth(float width)
		{
			myWindowWidth = width;
		}

		public virtual void setWindowHeight(float height)
		{
			myWindowHeight = height;
		}

		////////////////////////////////////////
		// window events
		////////////////////////////////////////

		/// <summary>
		/// Accepts (dispatches) an event aimed at this object.
		/// </summary>
		public virtual bool dispatchEvent(WindowEvent windowEvent)
		{
			if (windowEvent.Target == (object)this)
			{
				windowEvent.dispatch();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Offers the event to every active descendant, depth first, until one accepts it.
		/// </summary>
		public bool dispatchEventInChildren(WindowEvent windowEvent)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (!child.gameObject.activeSelf)
				{
					continue;
				}

				BaseObject baseObject = child.GetComponent<BaseObject>();
				if (baseObject != null)
				{
					if (baseObject.dispatchEvent(windowEvent) || baseObject.dispatchEventInChildren(windowEvent))
					{
						return true;
					}
				}
			}

			return false;
		}

		////////////////////////////////////////
		// hover collider and pointer hooks
		////////////////////////////////////////

		/// <summary>
		/// The collider (possibly on a child) whose hits under the pointer reach this object's
		/// pointer hooks, registered with the window manager; null clears it.
		/// </summary>
		public void registerHoverCollider(Collider collider)
		{
			clearHoverCollider();
			myHoverCollider = collider;
			if (collider != null)
			{
				Core.windowManager.registerCollider(collider, this);
			}
		}

		public void clearHoverCollider()
		{
			if (myHoverCollider != null && ReferenceEquals(Core.windowManager.getRegisteredCollider(myHoverCollider), this))
			{
				Core.windowManager.unRegisterCollider(myHoverCollider);
			}

			myHoverCollider = null;
			myIsMouseHovered = false;
		}

		public Collider getHoverCollider()
		{
			return myHoverCollider;
		}

		/// <summary>
		/// Drags and wheel turns on this object go to handler instead (e.g. a scroll's handle button
		/// hands them to the scroll).
		/// </summary>
		public void setWindowEventsHandler(BaseObject handler)
		{
			myWindowEventsHandler = handler;
		}

		private BaseObject getWindowEventsHandler()
		{
			return myWindowEventsHandler != null ? myWindowEventsHandler : this;
		}

		/// <summary>
		/// True while the hover collider is under the pointer, also below other objects.
		/// </summary>
		public bool isMouseHovered()
		{
			return myIsMouseHovered;
		}

		public void addOnHoverEnterDelegate(VoidDelegate handler)
		{
			myHoverEnterDelegates += handler;
		}

		public void removeOnHoverEnterDelegate(VoidDelegate handler)
		{
			myHoverEnterDelegates -= handler;
		}

		public void addOnHoverLeaveDelegate(VoidDelegate handler)
		{
			myHoverLeaveDelegates += handler;
		}

		public void removeOnHoverLeaveDelegate(VoidDelegate handler)
		{
			myHoverLeaveDelegates -= handler;
		}

		public void addOnRaycastEnterDelegate(VoidDelegate handler)
		{
			myRaycastEnterDelegates += handler;
		}

		public void removeOnRaycastEnterDelegate(VoidDelegate handler)
		{
			myRaycastEnterDelegates -= handler;
		}

		public void addOnRaycastLeaveDelegate(VoidDelegate handler)
		{
			myRaycastLeaveDelegates += handler;
		}

		/// <summary>
		/// The hover collider comes under the pointer (whatever lies above it): the hover and
		/// raycast-enter delegates run after onHoverEnter.
		/// </summary>
		public void _onHoverEnter()
		{
			myIsMouseHovered = true;
			onHoverEnter();
			if (myHoverEnterDelegates != null)
			{
				myHoverEnterDelegates();
			}

			if (myRaycastEnterDelegates != null)
			{
				myRaycastEnterDelegates();
			}
		}

		public void _onHoverLeave()
		{
			myIsMouseHovered = false;
			onHoverLeave();
			if (myHoverLeaveDelegates != null)
			{
				myHoverLeaveDelegates();
			}

			if (myRaycastLeaveDelegates != null)
			{
				myRaycastLeaveDelegates();
			}
		}

		public void _onMouseDown(bool isRButton)
		{
			onMouseDown(isRButton);
		}

		public void _onMouseUp(bool isRButton)
		{
			onMouseUp(isRButton);
		}

		public void _onStartDrag()
		{
			getWindowEventsHandler().onStartDrag();
		}

		/// <summary>
		/// delta is the pointer's move in world units, mouse its position in screen pixels.
		/// </summary>
		public void _onDrag(Vector3 delta, Vector3 mouse)
		{
			getWindowEventsHandler().onDrag(delta, mouse);
		}

		public void _onStopDrag()
		{
			getWindowEventsHandler().onStopDrag();
		}

		public void _onMouseWheel(float wheel)
		{
			getWindowEventsHandler().onMouseWheel(wheel);
		}

		protected virtual void onHoverEnter()
		{
		}

		protected virtual void onHoverLeave()
		{
		}

		protected virtual void onMouseDown(bool isRButton = false)
		{
		}

		protected virtual void onMouseUp(bool isRButton = false)
		{
		}

		protected virtual void onStartDrag()
		{
		}

		protected virtual void onDrag(Vector3 delta, Vector3 mouse)
		{
		}

		protected virtual void onStopDrag()
		{
		}

		protected virtual void onMouseWheel(float wheel)
		{
		}

		public virtual void onWindowOnTopEvent()
		{
		}

		////////////////////////////////////////
		// serialization
		////////////////////////////////////////

		public virtual void serialize(JsonSerializer serializer)
		{
			serializer.add("class", GetType().ToString());
			serializer.add("name", name);
			serializeTransformData(serializer);

			if (myWindowWidth != 0)
			{
				serializer.add("myWindowWidth", myWindowWidth);
			}

			if (myWindowHeight != 0)
			{
				serializer.add("myWindowHeight", myWindowHeight);
			}

			if (!gameObject.activeSelf)
			{
				serializer.add("active", false);
			}

			serializeFeatures(serializer);

			JsonSerializer.Array children = null;
			for (int i = 0; i < transform.childCount; i++)
			{
				BaseObject child = getSavedObject(transform.GetChild(i));
				if (child != null)
				{
					if (children == null)
					{
						children = serializer.addArray("children");
					}

					child.serialize(children.addItem());
				}
			}
		}

		/// <summary>
		/// The object a child GameObject stands for in the file: its first BaseObject that is not a
		/// feature. None when that object was built with dontSave, or is of a nested class: such a
		/// class is a part its enclosing class builds itself (an animator's holder, a spline frame).
		/// </summary>
		private static BaseObject getSavedObject(Transform child)
		{
			foreach (BaseObject baseObject in child.GetComponents<BaseObject>())
			{
				if (!(baseObject is FeatureObject))
				{
					return baseObject.myIsDontSave || baseObject.GetType().IsNested ? null : baseObject;
				}
			}

			return null;
		}

		/// <summary>
		/// Loads the object and its children, then runs onCreated once. A null serializer does
		/// nothing. The window size is read here, so it reaches every object, windows included
		/// (a grid lays its items out by the size of their window files).
		/// </summary>
		public virtual void unSerialize(JsonSerializer serializer)
		{
			if (serializer == null)
			{
				return;
			}

			myWindowWidth = serializer.getFloat("myWindowWidth", 0);
			myWindowHeight = serializer.getFloat("myWindowHeight", 0);
			_unSerializeImpl(serializer, true);
			if (!serializer.getBool("active", true))
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Subclasses call the base with callOnCreate false, read their own keys, and run onCreated
		/// themselves when callOnCreate is true.
		/// </summary>
		protected virtual void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			string objectName = serializer.getString("name");
			if (!string.IsNullOrEmpty(objectName))
			{
				name = objectName;
			}

			unSerializeTransformData(serializer);
			unSerializeFeatures(serializer);

			JsonSerializer.Array children = serializer.getArray("children");
			if (children != null)
			{
				for (int i = 0; i < children.size(); i++)
				{
					JsonSerializer childSerializer = children.getItem(i);
					BaseObject child = createChild(childSerializer, transform);
					if (child != null)
					{
						child.unSerialize(childSerializer);
					}
				}
			}

			if (callOnCreate)
			{
				onCreated();
			}
		}

		/// <summary>
		/// The object of the type named by "class", on a GameObject named by "name" (else the class
		/// name) under parent; null, with an error, for an unknown class.
		/// </summary>
		private static BaseObject createChild(JsonSerializer serializer, Transform parent)
		{
			Type type = findType(serializer.getString("class"));
			if (type == null || !typeof(BaseObject).IsAssignableFrom(type))
			{
				Debug.LogError("Unknown object class: " + serializer.getString("class"));
				return null;
			}

			string childName = serializer.getString("name");
			GameObject go = new GameObject(string.IsNullOrEmpty(childName) ? type.Name : childName);
			go.transform.SetParent(parent, false);
			return (BaseObject)go.AddComponent(type);
		}

		private static Type findType(string className)
		{
			if (string.IsNullOrEmpty(className))
			{
				return null;
			}

			return typeof(BaseObject).Assembly.GetType(className) ?? Type.GetType(className);
		}

		/// <summary>
		/// Writes the local position, rotation (Euler degrees) and scale as the "transform" block;
		/// a rotation of 0 and a scale of 1 are left out.
		/// </summary>
		protected void serializeTransformData(JsonSerializer serializer)
		{
			JsonSerializer data = serializer.addObject("transform");
			Vector3 position = transform.localPosition;
			data.add("x", position.x);
			data.add("y", position.y);
			data.add("z", position.z);
			addIfNot(data, "rotationX", transform.localEulerAngles.x, 0);
			addIfNot(data, "rotationY", transform.localEulerAngles.y, 0);
			addIfNot(data, "rotationZ", transform.localEulerAngles.z, 0);
			addIfNot(data, "scaleX", transform.localScale.x, 1);
			addIfNot(data, "scaleY", transform.localScale.y, 1);
			addIfNot(data, "scaleZ", transform.localScale.z, 1);
		}

		private static void addIfNot(JsonSerializer serializer, string key, float value, float defaultValue)
		{
			if (value != defaultValue)
			{
				serializer.add(key, value);
			}
		}

		/// <summary>
		/// Reads the "transform" block; a missing block leaves the transform as it is, a missing key
		/// gives 0 (1 for scale).
		/// </summary>
		protected void unSerializeTransformData(JsonSerializer serializer)
		{
			JsonSerializer data = serializer.getObject("transform");
			if (data == null)
			{
				return;
			}

			transform.localPosition = new Vector3(data.getFloat("x"), data.getFloat("y"), data.getFloat("z"));
			transform.localEulerAngles = new Vector3(data.getFloat("rotationX"), data.getFloat("rotationY"), data.getFloat("rotationZ"));
			transform.localScale = new Vector3(data.getFloat("scaleX", 1), data.getFloat("scaleY", 1), data.getFloat("scaleZ", 1));
		}

		/// <summary>
		/// Writes the FeatureObject components of this GameObject as the "features" array, each with
		/// its "class".
		/// </summary>
		protected void serializeFeatures(JsonSerializer serializer)
		{
			FeatureObject[] features = GetComponents<FeatureObject>();
			if (features.Length == 0)
			{
				return;
			}

			JsonSerializer.Array array = serializer.addArray("features");
			for (int i = 0; i < features.Length; i++)
			{
				features[i].serialize(array.addItem());
			}
		}

		/// <summary>
		/// Adds a component of each class in the "features" array and loads it.
		/// </summary>
		protected void unSerializeFeatures(JsonSerializer serializer)
		{
			JsonSerializer.Array array = serializer.getArray("features");
			if (array == null)
			{
				return;
			}

			for (int i = 0; i < array.size(); i++)
			{
				JsonSerializer item = array.getItem(i);
				Type type = findType(item.getString("class"));
				if (type == null || !typeof(FeatureObject).IsAssignableFrom(type))
				{
					Debug.LogError("Unknown feature class: " + item.getString("class"));
					continue;
				}

				FeatureObject feature = (FeatureObject)gameObject.AddComponent(type);
				feature.unSerialize(item);
			}
		}
	}
}
