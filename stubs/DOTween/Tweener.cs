// Stand-in for DOTween's DG.Tweening.Tweener: a tween of one value from where it is when it starts to an end value.
namespace DG.Tweening
{
	public class Tweener : Tween
	{
		readonly double duration;
		readonly TweenValue value;

		internal Tweener(object target, float duration, TweenValue value)
		{
			this.target = target;
			this.duration = duration > 0 ? duration : 0;
			this.value = value;
		}

		internal override double LoopDuration
		{
			get { return duration; }
		}

		internal override void Startup()
		{
			if (!TargetGone)
			{
				value.Capture();
			}
		}

		internal override void Render(double from, double to)
		{
			if (TargetGone)
			{
				return;
			}
			double progress = EaseCurves.Evaluate(ease, duration > 0 ? to / duration : 1);
			if (loopType == LoopType.Incremental)
			{
				progress += completedLoops;
			}
			value.Apply(progress);
		}

		internal override void RewindContent()
		{
			if (!TargetGone)
			{
				value.Apply(0);
			}
		}
	}
}
