// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (and its UI module): the DO* shortcuts the game calls on its components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// The snapping argument is ignored here, as in every move shortcut below, whereas in
		/// DOTween true makes the tweened values snap to whole numbers.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Make(target, duration, Lerp.Vector3(() => target.position, v => target.position = v, endValue));
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Make(target, duration, Lerp.Float(() => target.position.x, x =>
			{
				Vector3 position = target.position;
				position.x = x;
				target.position = position;
			}, endValue));
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Make(target, duration, Lerp.Float(() => target.position.y, y =>
			{
				Vector3 position = target.position;
				position.y = y;
				target.position = position;
			}, endValue));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Make(target, duration, Lerp.Vector3(() => target.localPosition, v => target.localPosition = v, endValue));
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Make(target, duration, Lerp.Float(() => target.localPosition.x, x =>
			{
				Vector3 position = target.localPosition;
				position.x = x;
				target.localPosition = position;
			}, endValue));
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Make(target, duration, Lerp.Float(() => target.localPosition.y, y =>
			{
				Vector3 position = target.localPosition;
				position.y = y;
				target.localPosition = position;
			}, endValue));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Make(target, duration, Lerp.Vector3(() => target.localScale, v => target.localScale = v, endValue));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return Make(target, duration, new PunchValue(() => target.localScale, v => target.localScale = v, punch, vibrato, elasticity));
		}

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
		{
			return Make(target, duration, new PunchValue(() => target.localPosition, v =>
			{
				target.localPosition = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
			}, punch, vibrato, elasticity));
		}

		/// <summary>
		/// The mode argument is ignored here, while DOTween uses it to choose how the rotation is
		/// made.
		/// </summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Make(target, duration, new EulerValue(() => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue));
		}

		public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return Make(target, duration, new QuaternionValue(() => target.localRotation, q => target.localRotation = q, endValue));
		}

		/// <summary>
		/// The pathType and pathMode arguments are ignored here, while DOTween uses them to choose
		/// how the path is drawn between points and how the target is oriented along it.
		/// </summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
		{
			return Make(target, duration, new PathValue(() => target.position, v => target.position = v, path));
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return Make(target, duration, Lerp.Color(() => target.color, c => target.color = c, endValue));
		}

		// Kills the tweens made on this component (not those inside a sequence), completing them first if asked.
		public static void DOKill(this Component target, bool complete = false)
		{
			// Returns nothing here, whereas DOTween's DOKill returns the number of tweens it
			// killed.
			DOTween.KillTarget(target, complete);
		}

		static Tweener Make(Object target, float duration, TweenValue value)
		{
			return DOTween.Add(new Tweener(target, duration, value));
		}
	}
}
