// Stand-in for Unity's UnityEngine.MonoBehaviour: life-cycle messages (see Life), coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool enableCalled;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutines.Start(this, routine);
		}

		// Starts the IEnumerator method of that name (with one argument if given).
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = Life.CallByName(this, methodName, value) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started");
				return null;
			}
			return StartCoroutine(routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this)
			{
				Coroutines.Stop(routine);
			}
		}

		// Calls the method of that name after `time` seconds of game time.
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvokes(this);
		}
	}
}
