using System;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// Fabric of T objects. An instance that will be loaded from its file gets onCreated from the
	/// load; otherwise, or with callOnCreated, createInstance runs it.
	/// </summary>
	public class BaseObjectFabric<T> : IBaseObjectFabric where T : BaseObject
	{
		private readonly bool myNeedLoadFromFile;
		private readonly bool myCallOnCreated;

		public BaseObjectFabric(bool needLoadFromFile, bool callOnCreated = false)
		{
			myNeedLoadFromFile = needLoadFromFile;
			myCallOnCreated = callOnCreated;
		}

		public bool needLoadFromFile()
		{
			return myNeedLoadFromFile;
		}

		/// <summary>
		/// A new T on a GameObject named after the class.
		/// </summary>
		public BaseObject createInstance()
		{
			T instance = new GameObject(typeof(T).Name).AddComponent<T>();
			if (!myNeedLoadFromFile || myCallOnCreated)
			{
				instance.explicitOnCreated();
			}

			return instance;
		}

		public void destroyInstance(BaseObject instance)
		{
			instance.destroy();
		}

		public Type getType()
		{
			return typeof(T);
		}
	}
}
