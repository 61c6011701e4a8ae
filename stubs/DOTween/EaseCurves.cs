// Stand-in helper (not a DOTween type): the easing curves of the Ease values the game uses, as the usual textbook formulas.
using System;

namespace DG.Tweening
{
	internal static class EaseCurves
	{
		const double BackOvershoot = 1.70158;

		// Maps a loop's time fraction (0..1) to its progress; exactly 0 and 1 at the ends.
		public static double Evaluate(Ease ease, double t)
		{
			if (t <= 0)
			{
				return 0;
			}
			if (t >= 1)
			{
				return 1;
			}
			switch (ease)
			{
				case Ease.InSine:
					return 1 - Math.Cos(t * Math.PI / 2);
				case Ease.OutSine:
					return Math.Sin(t * Math.PI / 2);
				case Ease.InQuad:
					return t * t;
				case Ease.InOutCubic:
					return t < 0.5 ? 4 * t * t * t : 1 - Math.Pow(-2 * t + 2, 3) / 2;
				case Ease.InBack:
					return (BackOvershoot + 1) * t * t * t - BackOvershoot * t * t;
				case Ease.OutBack:
					double u = t - 1;
					return 1 + (BackOvershoot + 1) * u * u * u + BackOvershoot * u * u;
				// Eases not listed run linear here, unlike DOTween's own curves.
				default:
					return t;
			}
		}
	}
}
