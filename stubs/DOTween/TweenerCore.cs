// Stand-in for DOTween's DG.Tweening.Core.TweenerCore<T1, T2, TPlugOptions>: the type DOTween.To answers with.
using DG.Tweening;

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		internal TweenerCore(object target, float duration, TweenValue value) : base(target, duration, value)
		{
		}
	}
}
