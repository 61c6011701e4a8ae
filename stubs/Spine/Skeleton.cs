// Stand-in for Spine's Spine.Skeleton: keeps the skin that is set (nothing is drawn).
namespace Spine
{
	public class Skeleton
	{
		string skinName;

		internal Skeleton()
		{
		}

		public void SetSkin(string skinName)
		{
			this.skinName = skinName;
		}
	}
}
