// Stand-in for Spine's Spine.AnimationState: tracks of entries that the skeleton component moves on each frame.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		sealed class Track
		{
			public TrackEntry current;
			public readonly List<TrackEntry> queue = new List<TrackEntry>();
		}

		readonly SkeletonData data;
		readonly List<Track> tracks = new List<Track>();

		internal AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public float TimeScale { get; set; } = 1f;

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, data.FindAnimation(animationName), loop);
		}

		// Replaces what the track plays, and drops what was queued on it.
		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			if (animation == null)
			{
				throw new System.ArgumentNullException(nameof(animation));
			}
			Track track = GetTrack(trackIndex);
			track.queue.Clear();
			track.current = new TrackEntry(animation, loop, 0f);
			return track.current;
		}

		// Queues an animation to begin the delay after the end of the entry before it (at once on an empty track, after the delay).
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			Track track = GetTrack(trackIndex);
			var entry = new TrackEntry(data.FindAnimation(animationName), loop, delay);
			if (track.current == null)
			{
				entry.TrackTime = -delay;
				track.current = entry;
			}
			else
			{
				if (track.queue.Count == 0)
				{
					entry.handOverAt = track.current.HandOverTime(delay);
				}
				track.queue.Add(entry);
			}
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex].current : null;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex >= 0 && trackIndex < tracks.Count)
			{
				tracks[trackIndex].current = null;
				tracks[trackIndex].queue.Clear();
			}
		}

		public void ClearTracks()
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				ClearTrack(i);
			}
		}

		// Every track goes to the empty pose (nothing plays on it any more).
		public void SetEmptyAnimations(float mixDuration)
		{
			ClearTracks();
		}

		// Moves every track on; an entry's Complete handler may set the track anew, which then starts next frame.
		internal void Update(float deltaTime)
		{
			deltaTime *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				Track track = tracks[i];
				TrackEntry entry = track.current;
				float step = deltaTime;
				while (entry != null)
				{
					entry.Update(step);
					if (track.current != entry || track.queue.Count == 0)
					{
						break;
					}
					TrackEntry next = track.queue[0];
					if (entry.TrackTime < next.handOverAt)
					{
						break;
					}
					// The next entry takes over and plays the part of the frame left after the hand-over.
					track.queue.RemoveAt(0);
					track.current = next;
					if (track.queue.Count > 0)
					{
						track.queue[0].handOverAt = next.HandOverTime(track.queue[0].Delay);
					}
					step = (entry.TrackTime - next.handOverAt) / (entry.TimeScale != 0f ? entry.TimeScale : 1f);
					entry = next;
				}
			}
		}

		Track GetTrack(int trackIndex)
		{
			while (tracks.Count <= trackIndex)
			{
				tracks.Add(new Track());
			}
			return tracks[trackIndex];
		}
	}
}
