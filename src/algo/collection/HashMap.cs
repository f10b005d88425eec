using System.Collections;
using System.Collections.Generic;

namespace ni.algo.collection
{
	/// <summary>
	/// A map that never throws on lookup: a missing or null key reads as default(V), and Add or the
	/// indexer on an existing key replaces its value. Enumeration yields <see cref="Entry"/> objects.
	/// </summary>
	public class HashMap<K, V>
	{
		/// <summary>
		/// One key and its value, as given by the map's enumerator.
		/// </summary>
		public class Entry
		{
			public K Key { get; private set; }
			public V Value { get; private set; }

			public Entry(K key, V value)
			{
				Key = key;
				Value = value;
			}
		}

		private readonly Dictionary<K, V> myMap = new Dictionary<K, V>();

		public V this[K key]
		{
			get
			{
				V value;
				if (key == null || !myMap.TryGetValue(key, out value))
				{
					return default(V);
				}
				return value;
			}
			set { myMap[key] = value; }
		}

		public int Count
		{
			get { return myMap.Count; }
		}

		public void Add(K key, V value)
		{
			myMap[key] = value;
		}

		public bool Contains(K key)
		{
			return key != null && myMap.ContainsKey(key);
		}

		public bool Remove(K key)
		{
			return key != null && myMap.Remove(key);
		}

		public void Clear()
		{
			myMap.Clear();
		}

		/// <summary>
		/// Live over the map: changing the map while enumerating makes the next MoveNext throw.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<K, V> pair in myMap)
			{
				yield return new Entry(pair.Key, pair.Value);
			}
		}
	}
}
