// Stand-in for Spine's Spine.Unity.SkeletonAnimation: a component whose animation state plays on the frame loop (nothing is drawn).
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		// Kept outside the component's fields, so that a clone made by Instantiate gets its own on first use.
		static readonly ConditionalWeakTable<SkeletonAnimation, AnimationState> states = new ConditionalWeakTable<SkeletonAnimation, AnimationState>();

		public AnimationState AnimationState
		{
			get
			{
				return states.GetValue(this, owner =>
				{
					var state = new AnimationState(new SkeletonData());
					SkeletonClock.Add(owner, state, () => 1f);
					return state;
				});
			}
		}
	}
}
