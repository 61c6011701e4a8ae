// Stand-in for Spine's Spine.Unity.SkeletonGraphic: a UI graphic whose animation state plays on the frame loop (nothing is drawn).
using System.Runtime.CompilerServices;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : Graphic
	{
		// Kept outside the component's fields, so that a clone made by Instantiate gets its own on first use.
		static readonly ConditionalWeakTable<SkeletonGraphic, Skeleton> skeletons = new ConditionalWeakTable<SkeletonGraphic, Skeleton>();
		static readonly ConditionalWeakTable<SkeletonGraphic, AnimationState> states = new ConditionalWeakTable<SkeletonGraphic, AnimationState>();

		public float timeScale = 1f;

		SkeletonDataAsset skeletonDataAsset;

		// The editor's asset is art: a blank placeholder stands in for it.
		public SkeletonDataAsset SkeletonDataAsset
		{
			get
			{
				if (skeletonDataAsset == null)
				{
					skeletonDataAsset = new SkeletonDataAsset();
				}
				return skeletonDataAsset;
			}
		}

		public SkeletonData SkeletonData
		{
			get { return SkeletonDataAsset.GetSkeletonData(true); }
		}

		public Skeleton Skeleton
		{
			get { return skeletons.GetValue(this, owner => new Skeleton()); }
		}

		public AnimationState AnimationState
		{
			get
			{
				return states.GetValue(this, owner =>
				{
					var state = new AnimationState(owner.SkeletonData);
					SkeletonClock.Add(owner, state, () => owner.timeScale);
					return state;
				});
			}
		}
	}
}
