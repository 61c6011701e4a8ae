// Stand-in for Spine's Spine.Unity.SkeletonDataAsset: a blank placeholder asset that answers placeholder skeleton data.
namespace Spine.Unity
{
	public class SkeletonDataAsset
	{
		SkeletonData skeletonData;

		internal SkeletonDataAsset()
		{
		}

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null)
			{
				skeletonData = new SkeletonData();
			}
			return skeletonData;
		}
	}
}
