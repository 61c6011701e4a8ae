// Stand-in for Spine's Spine.TrackEntry: one animation playing on a track, with its time and its Complete event.
using System;

namespace Spine
{
	public delegate void TrackEntryDelegate(TrackEntry trackEntry);

	public class TrackEntry
	{
		float animationStart;
		float trackTime;
		// Complete events fired so far: the loops finished, or 1 once a non-looping entry has reached its end.
		int completions;

		internal TrackEntry(Animation animation, bool loop, float delay)
		{
			Animation = animation;
			Loop = loop;
			Delay = delay;
		}

		public event TrackEntryDelegate Complete;

		public Animation Animation { get; }

		public float TimeScale { get; set; } = 1f;

		// The part of the animation played: from AnimationStart to the animation's end.
		public float AnimationStart
		{
			get { return animationStart; }
			set { animationStart = value; }
		}

		// Time since the entry began playing (it goes on growing after the end).
		public float TrackTime
		{
			get { return trackTime; }
			set
			{
				trackTime = value;
				completions = Math.Min(completions, CompletionsAt(value, true));
			}
		}

		// For a queued entry: the previous entry's track time at which this one takes over.
		internal float handOverAt;

		internal bool Loop { get; }

		// For a queued entry: how long after the previous entry's end it begins.
		internal float Delay { get; }

		float Length
		{
			get { return Animation.Duration - animationStart; }
		}

		// The time at which a queued entry takes over from this one.
		internal float HandOverTime(float delay)
		{
			float length = Math.Max(Length, 0f);
			if (Loop && length > 0f)
			{
				return (float)Math.Max(1, Math.Ceiling(trackTime / length)) * length + delay;
			}
			return length + delay;
		}

		// Moves the entry on and fires Complete at each end reached (once a frame at most).
		internal void Update(float deltaTime)
		{
			trackTime += deltaTime * TimeScale;
			int reached = CompletionsAt(trackTime, false);
			if (reached > completions)
			{
				completions = reached;
				try
				{
					Complete?.Invoke(this);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
		}

		// How many ends lie behind a time; an end exactly at the time counts only when passing it.
		int CompletionsAt(float time, bool exclusive)
		{
			float length = Length;
			if (length <= 0f)
			{
				return Loop ? completions + 1 : 1;
			}
			double ends = exclusive ? Math.Ceiling(time / length) - 1 : Math.Floor(time / length);
			ends = Math.Max(ends, 0);
			return Loop ? (int)Math.Min(ends, int.MaxValue) : (int)Math.Min(ends, 1);
		}
	}
}
