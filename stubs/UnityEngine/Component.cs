// Stand-in for the Unity engine's Component: belongs to a GameObject and forwards its lookups.
namespace UnityEngine
{
	public class Component : Object
	{
		private GameObject myGameObject;

		internal Component attach(GameObject go)
		{
			myGameObject = go;
			return this;
		}

		public GameObject gameObject
		{
			get { return myGameObject; }
		}

		/// <summary>Called once the component is on its GameObject, before Awake: the engine's own set-up.</summary>
		internal virtual void onAttached()
		{
		}

		public Transform transform
		{
			get { return myGameObject?.transform; }
		}

		public override string name
		{
			get { return myGameObject?.name; }
			set { if (myGameObject != null) myGameObject.name = value; }
		}

		public bool CompareTag(string value)
		{
			return myGameObject.CompareTag(value);
		}

		public T GetComponent<T>()
		{
			return myGameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return myGameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return myGameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return myGameObject.GetComponentsInChildren<T>(includeInactive);
		}

		internal override void destroyNow()
		{
			if (myIsDestroyed)
			{
				return;
			}
			// A Transform's destruction takes its whole GameObject with it here, where Unity
			// refuses to destroy a Transform and logs an error instead.
			if (this is Transform)
			{
				myGameObject.destroyNow();
				return;
			}
			if (this is MonoBehaviour b && myGameObject.activeInHierarchy && !myGameObject.myIsDestroyed)
			{
				b.deactivate();
			}
			if (this is MonoBehaviour behaviour)
			{
				behaviour.sendDestroy();
			}
			base.destroyNow();
			myGameObject.removeComponent(this);
		}
	}

	public class Behaviour : Component
	{
		private bool myEnabled = true;

		public bool enabled
		{
			get { return myEnabled; }
			set
			{
				if (myEnabled == value)
				{
					return;
				}
				myEnabled = value;
				if (this is MonoBehaviour b && gameObject.activeInHierarchy)
				{
					if (value)
					{
						b.activate();
					}
					else
					{
						b.deactivate();
					}
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return myEnabled && gameObject != null && gameObject.activeInHierarchy; }
		}
	}
}
