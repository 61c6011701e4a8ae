// Stand-in for Spine's Spine.SkeletonData: placeholder data in which every animation name exists (one second long).
namespace Spine
{
	public class SkeletonData
	{
		internal const float PlaceholderDuration = 1f;

		public ExposedList<Animation> animations = new ExposedList<Animation>();

		// Starts with one placeholder animation, so that the first one is there before any is asked for by name.
		internal SkeletonData()
		{
			animations.Add(new Animation("animation", PlaceholderDuration));
		}

		public ExposedList<Animation> Animations
		{
			get { return animations; }
		}

		// Any name answers: an animation of that name is made the first time it is asked for.
		public Animation FindAnimation(string animationName)
		{
			foreach (Animation animation in animations.Items)
			{
				if (animation.Name == animationName)
				{
					return animation;
				}
			}
			var made = new Animation(animationName, PlaceholderDuration);
			animations.Add(made);
			return made;
		}
	}
}
