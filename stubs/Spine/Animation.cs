// Stand-in for Spine's Spine.Animation: a named animation with a placeholder length of one second.
namespace Spine
{
	public class Animation
	{
		public float duration;

		internal Animation(string name, float duration)
		{
			Name = name;
			this.duration = duration;
		}

		public string Name { get; }

		public float Duration
		{
			get { return duration; }
		}
	}
}
