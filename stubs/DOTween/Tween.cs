// Stand-in for DOTween's DG.Tweening.Tween: the timeline that tweeners and sequences share (delay, loops, callbacks, play state).
using System;

namespace DG.Tweening
{
	public abstract class Tween
	{
		public TweenCallback onComplete;

		internal TweenCallback onKill;
		internal TweenCallback onUpdate;
		internal TweenCallback onStart;

		internal object target;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.Linear;
		internal bool autoKill = true;
		internal Sequence parent;

		internal bool active = true;
		internal bool playing = true;
		internal bool started;
		internal bool complete;
		internal int completedLoops;

		// Time on the tween's own timeline, delay included, and time within the current loop.
		double time;
		double loopTime;

		// Length of one loop, without the delay.
		internal abstract double LoopDuration { get; }

		// Takes the start values; called once, when the delay has passed.
		internal abstract void Startup();

		// Moves the content from one time to a later one within the current loop.
		internal abstract void Render(double from, double to);

		// Puts the content back as it was at time 0.
		internal abstract void RewindContent();

		internal virtual void KillContent()
		{
		}

		// What a sequence holding this tween gives it: its delay and every loop.
		internal double TotalDuration
		{
			get { return loops < 0 ? double.PositiveInfinity : delay + LoopDuration * loops; }
		}

		// A shortcut's target that Unity has destroyed.
		internal bool TargetGone
		{
			get { return target is UnityEngine.Object unityObject && unityObject == null; }
		}

		public float Duration(bool includeLoops = true)
		{
			if (!includeLoops)
			{
				return (float)LoopDuration;
			}
			return loops < 0 ? float.PositiveInfinity : (float)(LoopDuration * loops);
		}

		public bool IsActive()
		{
			return active;
		}

		public bool IsPlaying()
		{
			return active && playing && !complete;
		}

		public bool IsComplete()
		{
			return complete;
		}

		public bool IsInitialized()
		{
			return started;
		}

		// A tween inside a sequence is controlled by the sequence only.
		public void Kill(bool complete = false)
		{
			if (!active || parent != null)
			{
				return;
			}
			if (complete)
			{
				CompleteNow();
			}
			if (active)
			{
				KillNow();
			}
		}

		public void Rewind(bool includeDelay = true)
		{
			if (!active || parent != null)
			{
				return;
			}
			ResetToStart();
			playing = false;
		}

		internal void Advance(double deltaTime)
		{
			MoveTo(time + deltaTime);
		}

		// Moves forward to a time on the tween's own timeline, firing what is passed on the way.
		internal void MoveTo(double to)
		{
			if (!active || complete || (started && to <= time))
			{
				return;
			}
			to = Math.Min(to, TotalDuration);
			time = to;
			if (to < delay)
			{
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
				Fire(onStart);
				if (!active)
				{
					return;
				}
			}
			double position = to - delay;
			double loopDuration = LoopDuration;
			while (true)
			{
				double local = position - completedLoops * loopDuration;
				if (loopDuration > 0 && local < loopDuration)
				{
					Render(loopTime, local);
					loopTime = local;
					Fire(onUpdate);
					return;
				}
				Render(loopTime, loopDuration);
				loopTime = loopDuration;
				if (!active)
				{
					return;
				}
				completedLoops++;
				if (loops >= 0 && completedLoops >= loops)
				{
					Finish();
					return;
				}
				RewindLoop();
				loopTime = 0;
				if (loopDuration <= 0)
				{
					Fire(onUpdate);
					return;
				}
			}
		}

		// Goes to the end: of the last loop, or of the current one when it loops forever.
		internal void CompleteNow()
		{
			if (!active || complete)
			{
				return;
			}
			if (loops >= 0)
			{
				MoveTo(TotalDuration);
				return;
			}
			if (!started)
			{
				MoveTo(delay);
				if (!active)
				{
					return;
				}
			}
			Render(loopTime, LoopDuration);
			loopTime = LoopDuration;
			if (active)
			{
				Finish();
			}
		}

		internal void KillNow()
		{
			if (!active)
			{
				return;
			}
			active = false;
			playing = false;
			KillContent();
			Fire(onKill);
		}

		internal void ResetToStart()
		{
			if (started)
			{
				RewindContent();
			}
			time = 0;
			loopTime = 0;
			completedLoops = 0;
			complete = false;
		}

		// Between loops: a sequence puts its content back; a tweener's next value follows from the loop count.
		internal virtual void RewindLoop()
		{
		}

		void Finish()
		{
			complete = true;
			Fire(onUpdate);
			Fire(onComplete);
			if (autoKill && parent == null && active)
			{
				KillNow();
			}
		}

		// A callback that throws is logged, as Unity logs it, and the tweens go on.
		internal static void Fire(TweenCallback callback)
		{
			if (callback == null)
			{
				return;
			}
			try
			{
				callback();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}
	}
}
