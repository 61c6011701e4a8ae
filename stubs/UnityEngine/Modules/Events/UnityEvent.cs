// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): only what the game calls. The editor's wiring (persistent listeners)
// exists only where a scene builder adds it as the scene file would hold it (AddPersistentListener, stand-in only).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		protected int persistentEventCount;

		public int GetPersistentEventCount()
		{
			return persistentEventCount;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> persistentListeners = new List<UnityAction>();
		readonly List<UnityAction> listeners = new List<UnityAction>();

		// Stand-in only: a listener set in the editor, added by a scene builder; RemoveAllListeners keeps it.
		public void AddPersistentListener(UnityAction call)
		{
			persistentListeners.Add(call);
			persistentEventCount++;
		}

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction call in persistentListeners.ToArray())
			{
				call();
			}
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}
