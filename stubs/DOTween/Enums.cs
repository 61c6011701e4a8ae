// Stand-in for DOTween's enums (Ease, LoopType, RotateMode, PathType, PathMode, LogBehaviour): only the values the game names.
namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		InQuad,
		InOutCubic,
		InBack,
		OutBack
	}

	public enum LoopType
	{
		Restart,
		Incremental
	}

	public enum RotateMode
	{
		Fast
	}

	public enum PathType
	{
		Linear
	}

	public enum PathMode
	{
		Ignore
	}

	public enum LogBehaviour
	{
		ErrorsOnly
	}
}
