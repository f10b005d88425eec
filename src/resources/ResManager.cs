using System.Collections.Generic;
using ni.utils.str;
using UnityEngine;

namespace ni.resources
{
	/// <summary>
	/// Loads assets from Resources and keeps them until freeResources. getResource looks in the
	/// current locale's folder first and then in "Common"; getCommonResource looks in "Common"
	/// only. A missing asset gives a Resource whose resObject is null.
	/// </summary>
	public class ResManager
	{
		private static readonly string myCommon = "Common/";

		private Dictionary<string, Object> myResources = new Dictionary<string, Object>();

		public Resource<T> getResource<T>(Str path) where T : Object
		{
			// The locale is unknown until the locale table is initialized; until then only
			// "Common" is searched.
			LocaleRes locale = Core.locale.getLocale();
			if (locale != null)
			{
				T localized = load<T>(locale.Locale.String + "/" + path.String);
				if (localized != null)
				{
					return new Resource<T>(localized);
				}
			}
			return new Resource<T>(load<T>(myCommon + path.String));
		}

		public Resource<T> getCommonResource<T>(Str path) where T : Object
		{
			return new Resource<T>(load<T>(myCommon + path.String));
		}

		/// <summary>
		/// Drops every kept asset; the next request loads it again. Called after a scene is
		/// unloaded.
		/// </summary>
		public void freeResources()
		{
			myResources.Clear();
		}

		private T load<T>(string resPath) where T : Object
		{
			string key = typeof(T).Name + ":" + resPath;
			Object asset;
			if (!myResources.TryGetValue(key, out asset))
			{
				asset = Resources.Load<T>(resPath);
				// Missing assets are not kept, so a file added later is found.
				if (asset != null)
				{
					myResources.Add(key, asset);
				}
			}
			return asset as T;
		}
	}
}
