// Stand-in for the Unity engine's GameObject: components, active state, layers, tags, scenes, Find.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		private static readonly List<GameObject> myObjects = new List<GameObject>();

		internal readonly List<Component> componentsList = new List<Component>();
		private bool myActiveSelf = true;
		internal Scene myScene;

		/// <summary>
		/// Any int is kept here, where Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag here, where Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			myScene = SceneManager.GetActiveScene();
			myObjects.Add(this);
			componentsList.Add(new Transform().attach(this));
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal static List<GameObject> allObjects()
		{
			myObjects.RemoveAll(o => o.myIsDestroyed);
			return new List<GameObject>(myObjects);
		}

		/// <summary>Makes this a loaded asset (a prefab): in no scene, found by no search, copied by Instantiate.</summary>
		internal void makeAsset()
		{
			myScene = default(Scene);
			myObjects.Remove(this);
		}

		public Transform transform
		{
			get { return (Transform)componentsList[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		internal void moveToDontDestroyScene()
		{
			myScene = SceneManager.dontDestroyOnLoadScene;
		}

		public bool activeSelf
		{
			get { return myActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (myIsDestroyed || !myActiveSelf)
				{
					return false;
				}
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (myActiveSelf == value)
			{
				return;
			}
			List<MonoBehaviour> before = value ? null : behavioursActiveInHierarchy();
			myActiveSelf = value;
			if (value)
			{
				foreach (MonoBehaviour b in behavioursActiveInHierarchy())
				{
					b.activate();
				}
			}
			else
			{
				foreach (MonoBehaviour b in before)
				{
					b.deactivate();
				}
			}
		}

		internal List<MonoBehaviour> behavioursActiveInHierarchy()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			if (activeInHierarchy)
			{
				collectBehaviours(result);
			}
			return result;
		}

		private void collectBehaviours(List<MonoBehaviour> result)
		{
			if (!myActiveSelf)
			{
				return;
			}
			foreach (Component c in componentsList.ToArray())
			{
				if (c is MonoBehaviour b && !b.myIsDestroyed)
				{
					result.Add(b);
				}
			}
			foreach (Transform child in transform.childrenList.ToArray())
			{
				child.gameObject.collectBehaviours(result);
			}
		}

		/// <summary>
		/// A tag that was never defined simply compares false here, where Unity also logs an error
		/// that the tag is not defined.
		/// </summary>
		public bool CompareTag(string value)
		{
			return tag == value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds the components that the type requires ([RequireComponent]) first, as Unity does;
		/// a RectTransform replaces the Transform.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform))
			{
				return transform.toRect();
			}
			if (componentType == typeof(Transform))
			{
				return transform;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(require.type) == null)
				{
					AddComponent(require.type);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.attach(this);
			componentsList.Add(component);
			component.onAttached();
			if (component is MonoBehaviour behaviour)
			{
				behaviour.onAdded();
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in componentsList)
			{
				if (!c.myIsDestroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in componentsList)
			{
				if (!c.myIsDestroyed && c is T t)
				{
					result.Add(t);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			collectInChildren(result, includeInactive);
			return result.ToArray();
		}

		private void collectInChildren<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			result.AddRange(GetComponents<T>());
			foreach (Transform child in transform.childrenList)
			{
				child.gameObject.collectInChildren(result, includeInactive);
			}
		}

		/// <summary>
		/// Inactive objects on the way up are searched too here, where Unity's GetComponentInParent
		/// without includeInactive returns only components on active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in allObjects())
			{
				if (go.activeInHierarchy && (go.name == name || go.pathName() == name.TrimStart('/')))
				{
					return go;
				}
			}
			return null;
		}

		private string pathName()
		{
			Transform parent = transform.parent;
			return parent == null ? name : parent.gameObject.pathName() + "/" + name;
		}

		internal void removeComponent(Component c)
		{
			componentsList.Remove(c);
		}

		internal override void destroyNow()
		{
			if (myIsDestroyed)
			{
				return;
			}
			foreach (Transform child in transform.childrenList.ToArray())
			{
				child.gameObject.destroyNow();
			}
			foreach (MonoBehaviour b in behavioursActiveInHierarchy())
			{
				if (b.gameObject == this)
				{
					b.deactivate();
				}
			}
			for (int i = componentsList.Count - 1; i >= 1; i--)
			{
				componentsList[i].destroyNow();
			}
			transform.setParentRaw(null);
			transform.myIsDestroyed = true;
			base.destroyNow();
			myObjects.Remove(this);
		}

		internal GameObject cloneDeep(Transform parent)
		{
			GameObject clone = new GameObject(parent == null ? name + "(Clone)" : name);
			clone.layer = layer;
			clone.tag = tag;
			clone.myActiveSelf = myActiveSelf;
			Transform t = transform;
			if (t is RectTransform rect)
			{
				RectTransform cloneRect = clone.transform.toRect();
				cloneRect.sizeDelta = rect.sizeDelta;
				cloneRect.pivot = rect.pivot;
			}
			clone.transform.SetParent(parent, false);
			clone.transform.localPosition = t.localPosition;
			clone.transform.localRotation = t.localRotation;
			clone.transform.localScale = t.localScale;
			for (int i = 1; i < componentsList.Count; i++)
			{
				Component copy = (Component)componentsList[i].cloneRaw();
				copy.attach(clone);
				clone.componentsList.Add(copy);
				if (copy is MonoBehaviour behaviour)
				{
					behaviour.resetState();
					behaviour.onAdded();
				}
			}
			foreach (Transform child in t.childrenList)
			{
				child.gameObject.cloneDeep(clone.transform);
			}
			return clone;
		}
	}
}
