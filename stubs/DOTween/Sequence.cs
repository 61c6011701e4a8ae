// Stand-in for DOTween's DG.Tweening.Sequence: tweens, intervals and callbacks laid on one timeline that the sequence plays.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			public double at;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		readonly List<Item> items = new List<Item>();
		// The end that intervals reach, and where the last appended item starts (Join's place).
		double end;
		double lastAt;

		internal Sequence()
		{
		}

		internal override double LoopDuration
		{
			get
			{
				double duration = end;
				foreach (Item item in items)
				{
					if (item.tween != null)
					{
						duration = Math.Max(duration, item.at + item.tween.TotalDuration);
					}
				}
				return duration;
			}
		}

		public Sequence Append(Tween tween)
		{
			if (Adopt(tween))
			{
				lastAt = LoopDuration;
				items.Add(new Item { at = lastAt, tween = tween });
			}
			return this;
		}

		public Sequence Join(Tween tween)
		{
			if (Adopt(tween))
			{
				items.Add(new Item { at = lastAt, tween = tween });
			}
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			if (callback != null)
			{
				items.Add(new Item { at = LoopDuration, callback = callback });
			}
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			end = LoopDuration + interval;
			return this;
		}

		public Sequence PrependInterval(float interval)
		{
			double duration = LoopDuration;
			foreach (Item item in items)
			{
				item.at += interval;
			}
			lastAt += interval;
			end = duration + interval;
			return this;
		}

		// A tween given to a sequence stops playing on its own; one that loops forever plays once in it.
		bool Adopt(Tween tween)
		{
			if (tween == null || !tween.active || tween.parent != null || tween == this)
			{
				return false;
			}
			tween.parent = this;
			if (tween.loops < 0)
			{
				tween.loops = 1;
			}
			return true;
		}

		internal override void Startup()
		{
		}

		// Steps through every start, end and callback time passed, in order, so that each tween starts from where
		// the ones before it left its target and each callback fires once, in its turn, even within one long frame.
		internal override void Render(double from, double to)
		{
			var steps = new SortedSet<double> { to };
			foreach (Item item in items)
			{
				AddStep(steps, item.at, from, to);
				if (item.tween != null)
				{
					AddStep(steps, item.at + item.tween.TotalDuration, from, to);
				}
			}
			foreach (double step in steps)
			{
				foreach (Item item in items.ToArray())
				{
					if (!active)
					{
						return;
					}
					if (step < item.at)
					{
						continue;
					}
					if (item.tween != null)
					{
						item.tween.MoveTo(Math.Min(step - item.at, item.tween.TotalDuration));
					}
					else if (!item.fired)
					{
						item.fired = true;
						Fire(item.callback);
					}
				}
			}
		}

		static void AddStep(SortedSet<double> steps, double time, double from, double to)
		{
			if (time >= from && time <= to)
			{
				steps.Add(time);
			}
		}

		internal override void RewindContent()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				Item item = items[i];
				if (item.tween != null)
				{
					item.tween.ResetToStart();
				}
				else
				{
					item.fired = false;
				}
			}
		}

		internal override void RewindLoop()
		{
			RewindContent();
		}

		internal override void KillContent()
		{
			foreach (Item item in items)
			{
				if (item.tween != null)
				{
					item.tween.KillNow();
				}
			}
		}
	}
}
