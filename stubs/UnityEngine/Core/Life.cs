// Stand-in only (not a Unity type): calls a MonoBehaviour's life-cycle messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy), found by reflection on its own type and bases, public or private; exceptions are logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Life
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type type, string name)
		{
			if (messages.TryGetValue((type, name), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
				if (found != null)
				{
					break;
				}
			}
			messages[(type, name)] = found;
			return found;
		}

		internal static object Call(MonoBehaviour behaviour, string message)
		{
			MethodInfo method = Find(behaviour.GetType(), message);
			return method == null ? null : Invoke(behaviour, method, null);
		}

		static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// Fills the placeholders, calls Awake, then OnEnable if enabled and still active.
		internal static void Awaken(MonoBehaviour behaviour)
		{
			if (behaviour.awoken || behaviour.destroyed)
			{
				return;
			}
			behaviour.awoken = true;
			Engine.living.Add(behaviour);
			Placeholders.Fill(behaviour);
			Call(behaviour, "Awake");
			Enable(behaviour);
		}

		internal static void Enable(MonoBehaviour behaviour)
		{
			if (!behaviour.enableCalled && behaviour.awoken && behaviour.enabledFlag && !behaviour.destroyed && behaviour.gameObjectRef.activeInHierarchy)
			{
				behaviour.enableCalled = true;
				Call(behaviour, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour behaviour)
		{
			if (behaviour.enableCalled)
			{
				behaviour.enableCalled = false;
				Call(behaviour, "OnDisable");
			}
		}

		internal static void OnEnabledChanged(MonoBehaviour behaviour)
		{
			if (behaviour.enabledFlag)
			{
				Enable(behaviour);
			}
			else
			{
				Disable(behaviour);
			}
		}

		// Start may be a coroutine.
		internal static void Start(MonoBehaviour behaviour)
		{
			if (Call(behaviour, "Start") is IEnumerator routine)
			{
				Coroutines.Start(behaviour, routine);
			}
		}

		// Calls an instance method by name with no argument (or one, if `arg` is given), as Invoke, SendMessage and StartCoroutine(string) do.
		internal static bool TryCallByName(MonoBehaviour behaviour, string name, object arg, out object result)
		{
			int count = arg == null ? 0 : 1;
			for (Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(Declared))
				{
					if (method.Name == name && method.GetParameters().Length == count)
					{
						result = Invoke(behaviour, method, arg == null ? null : new[] { arg });
						return true;
					}
				}
			}
			result = null;
			return false;
		}

		internal static object CallByName(MonoBehaviour behaviour, string name, object arg)
		{
			TryCallByName(behaviour, name, arg, out object result);
			return result;
		}
	}
}
