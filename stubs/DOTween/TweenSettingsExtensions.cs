// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions and TweenExtensions: the chained settings, callbacks and Play/Pause.
namespace DG.Tweening
{
	/// <summary>
	/// These methods do not check for a null tween: a null gives a NullReferenceException here,
	/// where DOTween returns the tween unchanged.
	/// </summary>
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay > 0 ? delay : 0;
			return t;
		}

		// -1 loops forever; 0 is taken as 1.
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loopType = loopType;
			return t.SetLoops(loops);
		}

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
		{
			t.autoKill = autoKillOnCompletion;
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		// Fires when the tween is killed, by Kill or by finishing with auto-kill on.
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onKill = action;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			if (t.active && t.parent == null)
			{
				t.playing = true;
			}
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t.active && t.parent == null)
			{
				t.playing = false;
			}
			return t;
		}
	}
}
