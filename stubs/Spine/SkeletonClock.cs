// Stand-in helper (not a Spine type): moves the animation state of every skeleton component on, once a frame on Engine.Tick.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	internal static class SkeletonClock
	{
		sealed class Entry
		{
			public MonoBehaviour owner;
			public AnimationState state;
			public System.Func<float> timeScale;
		}

		static readonly List<Entry> entries = new List<Entry>();

		// Engine.Reset may drop every Tick listener: listening again at each new state keeps the skeletons going.
		public static void Add(MonoBehaviour owner, AnimationState state, System.Func<float> timeScale)
		{
			entries.Add(new Entry { owner = owner, state = state, timeScale = timeScale });
			Engine.Tick -= Update;
			Engine.Tick += Update;
		}

		// A skeleton moves while its component is enabled on an active object; a destroyed one is dropped.
		static void Update(float deltaTime)
		{
			entries.RemoveAll(entry => entry.owner == null);
			foreach (Entry entry in entries.ToArray())
			{
				if (entry.owner == null || !entry.owner.enabled || !entry.owner.gameObject.activeInHierarchy)
				{
					continue;
				}
				// This runs after every LateUpdate of the frame, whereas Spine's SkeletonAnimation
				// moves its state on in its own Update.
				entry.state.Update(deltaTime * entry.timeScale());
			}
		}
	}
}
