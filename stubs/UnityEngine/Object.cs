// Stand-in for the Unity engine's Object: names, lifetime (Destroy at the end of the frame,
// DestroyImmediate, Instantiate, DontDestroyOnLoad) and Unity's rule that a destroyed object == null.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int myNextId = 1;
		private readonly int myId = myNextId++;
		private string myName;
		internal bool myIsDestroyed;

		public virtual string name
		{
			get { return myName; }
			set { myName = value; }
		}

		public override string ToString()
		{
			return myName + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && myIsDestroyed;
		}

		public override int GetHashCode()
		{
			return myId;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.myIsDestroyed;
			bool bNull = ReferenceEquals(b, null) || b.myIsDestroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.myIsDestroyed;
		}

		/// <summary>Destroys the object at the end of the current frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj)
			{
				StandIn.Engine.scheduleDestroy(obj, t);
			}
		}

		/// <summary>
		/// This stub ignores allowDestroyingAssets and destroys any object, unlike Unity, which
		/// refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (obj)
			{
				obj.destroyNow();
			}
		}

		internal virtual void destroyNow()
		{
			myIsDestroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.moveToDontDestroyScene();
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
			{
				return go.cloneDeep(null);
			}
			if (original is Component c)
			{
				GameObject clone = c.gameObject.cloneDeep(null);
				return clone.GetComponent(c.GetType());
			}
			// Other objects get a shallow memberwise copy that keeps the original's name in this
			// stub; Unity's copy is named with "(Clone)" appended.
			return original.cloneRaw();
		}

		internal Object cloneRaw()
		{
			Object copy = (Object)MemberwiseClone();
			copy.myIsDestroyed = false;
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in GameObject.allObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					result.Add(go);
				}
				foreach (Component c in go.componentsList)
				{
					if (type.IsInstanceOfType(c))
					{
						result.Add(c);
					}
				}
			}
			return result.ToArray();
		}
	}
}
