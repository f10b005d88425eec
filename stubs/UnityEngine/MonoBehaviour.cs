// Stand-in for the Unity engine's MonoBehaviour: the engine's frame loop (StandIn.Engine) sends its
// messages as Unity does: Awake and OnEnable when added to an active object, Start before the first
// Update, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationFocus/Quit.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		private static readonly Dictionary<string, Dictionary<Type, MethodInfo>> myMessages = new Dictionary<string, Dictionary<Type, MethodInfo>>();

		private bool myAwoken;
		private bool myOnEnableSent;
		internal bool myStarted;

		internal void resetState()
		{
			myAwoken = false;
			myOnEnableSent = false;
			myStarted = false;
		}

		internal void onAdded()
		{
			StandIn.Engine.register(this);
			if (gameObject.activeInHierarchy)
			{
				activate();
			}
		}

		internal void activate()
		{
			if (!myAwoken)
			{
				myAwoken = true;
				send("Awake");
			}
			if (enabled && !myOnEnableSent && !myIsDestroyed && gameObject.activeInHierarchy)
			{
				myOnEnableSent = true;
				send("OnEnable");
			}
		}

		internal void deactivate()
		{
			if (myOnEnableSent)
			{
				myOnEnableSent = false;
				send("OnDisable");
			}
		}

		internal void sendDestroy()
		{
			if (myAwoken)
			{
				send("OnDestroy");
			}
		}

		internal void send(string message, params object[] args)
		{
			MethodInfo method = findMessage(GetType(), message);
			if (method == null)
			{
				return;
			}
			try
			{
				// A returned IEnumerator is dropped, so an IEnumerator Start never runs its body;
				// Unity runs it as a coroutine.
				method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		private static MethodInfo findMessage(Type type, string message)
		{
			if (!myMessages.TryGetValue(message, out Dictionary<Type, MethodInfo> byType))
			{
				byType = new Dictionary<Type, MethodInfo>();
				myMessages[message] = byType;
			}
			if (!byType.TryGetValue(type, out MethodInfo method))
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == message && m.GetParameters().Length <= 1)
						{
							method = m;
							break;
						}
					}
				}
				byType[type] = method;
			}
			return method;
		}
	}
}
