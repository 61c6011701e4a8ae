/*
 * Bee view that replays a one-shot idle animation on a self-rescheduling timer.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public sealed class ElementBeeView : ElementViewAbstract {
	[SerializeField]
	private SkeletonGraphic skeletonGraphic;

	public override void init(ElementData elementData) {
		base.init(elementData);

		// The delay is 4 plus an integer from 0 to 9 divided by 5, so 4.0 to 5.8 s.
		Invoke("Idle", 4f + Random.Range(0, 10) / 5f);
	}

	private void Idle() {
		if (skeletonGraphic != null) {
			skeletonGraphic.AnimationState.SetAnimation(0, "idle ani", false);
		}

		Invoke("Idle", 4f + Random.Range(0, 10) / 5f);
	}
}
