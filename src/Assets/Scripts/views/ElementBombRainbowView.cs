/*
 * Rainbow bomb view that picks a Spine skin from the element's colour and loops the idle
 * animation.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementBombRainbowView : ElementBombView {
	public override void init(ElementData elementData) {
		base.init(elementData);

		if (skeletonGraphic != null) {
			// Each of the six colours gets its own skin, with ORANGE using "turqoise" and PURPLE
			// using "pink"; any other colour changes neither the skin nor the animation here.
			ElementColor color = (ElementColor)elementData.color;

			if (color == ElementColor.BLUE) {
				skeletonGraphic.Skeleton.SetSkin("blue");
				skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
			} else if (color == ElementColor.GREEN) {
				skeletonGraphic.Skeleton.SetSkin("green");
				skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
			} else if (color == ElementColor.ORANGE) {
				skeletonGraphic.Skeleton.SetSkin("turqoise");
				skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
			} else if (color == ElementColor.PURPLE) {
				skeletonGraphic.Skeleton.SetSkin("pink");
				skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
			} else if (color == ElementColor.RED) {
				skeletonGraphic.Skeleton.SetSkin("red");
				skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
			} else if (color == ElementColor.YELLOW) {
				skeletonGraphic.Skeleton.SetSkin("yellow");
				skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
			}
		}
	}
}
