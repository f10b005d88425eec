// Stand-in for the Unity engine's events (UnityEngine.Events): listeners are called in the order added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> myListeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			myListeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> listener in myListeners.ToArray())
			{
				listener(arg0);
			}
		}
	}
}
