// Stand-in for Unity's UnityEngine.Bounds: only what the game calls.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Vector3 size
		{
			get { return extents * 2f; }
			set { extents = value * 0.5f; }
		}

		public bool Contains(Vector3 point)
		{
			return System.Math.Abs(point.x - center.x) <= System.Math.Abs(extents.x)
				&& System.Math.Abs(point.y - center.y) <= System.Math.Abs(extents.y)
				&& System.Math.Abs(point.z - center.z) <= System.Math.Abs(extents.z);
		}
	}
}
