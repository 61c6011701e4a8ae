// Stand-in for DOTween's DG.Tweening.Plugins.Options.FloatOptions: DOTween.To's options type; no option is used.
namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions
	{
	}
}
