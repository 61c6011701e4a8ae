// Stand-in for DOTween's DG.Tweening.DOTween: makes tweens and plays every one that is not inside a sequence, one step a frame on Engine.Tick.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static int lastFrame;

		// Nothing to set up: there is no pool, and errors are logged.
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
		{
			Listen();
		}

		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
		{
		}

		public static void ClearCachedTweens()
		{
		}

		public static DG.Tweening.Sequence Sequence()
		{
			var sequence = new DG.Tweening.Sequence();
			Add(sequence);
			return sequence;
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			var tweener = new TweenerCore<float, float, FloatOptions>(null, duration, Lerp.Float(() => getter(), x => setter(x), endValue));
			Add(tweener);
			return tweener;
		}

		// A new tween plays from the next frame unless it is paused or put in a sequence first.
		internal static T Add<T>(T tween) where T : Tween
		{
			Listen();
			tweens.Add(tween);
			return tween;
		}

		// Kills the tweens of a target that play on their own (not those inside a sequence).
		internal static void KillTarget(object target, bool complete)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.target == target && tween.parent == null)
				{
					tween.Kill(complete);
				}
			}
		}

		// Engine.Reset may drop every Tick listener: listening again each time a tween is made keeps the tweens going.
		// After a reset (the frame count starts again) the tweens of before are dropped, so none fires into the next run.
		static void Listen()
		{
			if (Engine.frame < lastFrame)
			{
				foreach (Tween tween in tweens)
				{
					tween.active = false;
				}
				tweens.Clear();
			}
			lastFrame = Engine.frame;
			Engine.Tick -= Update;
			Engine.Tick += Update;
		}

		static void Update(float deltaTime)
		{
			Listen();
			foreach (Tween tween in tweens.ToArray())
			{
				if (!tween.active || tween.parent != null)
				{
					continue;
				}
				if (tween.TargetGone)
				{
					tween.active = false;
					continue;
				}
				if (tween.playing && !tween.complete)
				{
					tween.Advance(deltaTime);
				}
			}
			tweens.RemoveAll(tween => !tween.active || tween.parent != null);
		}
	}
}
