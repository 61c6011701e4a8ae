// Stand-in only (not a Unity type): runs coroutines on the frame loop. `yield return` null: next frame; WaitForSeconds: after that
// much game time; WaitForEndOfFrame: at the end of the frame; CustomYieldInstruction, Coroutine, AsyncOperation: polled each frame;
// an IEnumerator: run nested, the caller going on when it ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			GameObject gameObject = owner.gameObjectRef;
			if (owner.destroyed || gameObject.asset || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(owner, routine);
			running.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void Stop(Coroutine coroutine)
		{
			coroutine.done = true;
			running.Remove(coroutine);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in running.ToArray())
			{
				if (coroutine.owner == (object)owner)
				{
					Stop(coroutine);
				}
			}
		}

		internal static void Clear()
		{
			running.Clear();
		}

		// Runs the coroutine until its next wait (or its end).
		static void Step(Coroutine coroutine)
		{
			while (!coroutine.done)
			{
				IEnumerator top = coroutine.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop(coroutine);
					return;
				}
				if (coroutine.done)
				{
					return;
				}
				if (!moved)
				{
					coroutine.stack.Pop();
					if (coroutine.stack.Count == 0)
					{
						Stop(coroutine);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					coroutine.stack.Push(nested);
					continue;
				}
				if (yielded is Coroutine other && other.done)
				{
					continue;
				}
				Wait(coroutine, yielded);
				return;
			}
		}

		static void Wait(Coroutine coroutine, object yielded)
		{
			coroutine.wait = yielded;
			coroutine.readyFrame = Engine.frame + 1;
			coroutine.endOfFrame = yielded is WaitForEndOfFrame;
			if (coroutine.endOfFrame && Engine.inFrame && !Engine.inEndOfFrame)
			{
				coroutine.readyFrame = Engine.frame;
			}
			if (yielded is WaitForSeconds seconds)
			{
				coroutine.readyTime = Engine.time + seconds.seconds;
			}
		}

		static bool Ready(Coroutine coroutine)
		{
			if (Engine.frame < coroutine.readyFrame)
			{
				return false;
			}
			try
			{
				switch (coroutine.wait)
				{
					case WaitForSeconds:
						return Engine.time + 1e-6 >= coroutine.readyTime;
					case CustomYieldInstruction custom:
						return !custom.keepWaiting;
					case Coroutine other:
						return other.done;
					case AsyncOperation operation:
						return operation.isDone;
					default:
						return true;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Stop(coroutine);
				return false;
			}
		}

		internal static void ResumeFrame()
		{
			foreach (Coroutine coroutine in running.ToArray())
			{
				if (!coroutine.done && !coroutine.endOfFrame && Ready(coroutine))
				{
					Step(coroutine);
				}
			}
		}

		internal static void ResumeEndOfFrame()
		{
			foreach (Coroutine coroutine in running.ToArray())
			{
				if (!coroutine.done && coroutine.endOfFrame && Engine.frame >= coroutine.readyFrame)
				{
					Step(coroutine);
				}
			}
		}
	}
}
