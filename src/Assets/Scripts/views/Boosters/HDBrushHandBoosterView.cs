/// <summary>
/// Brush hand-booster effect. On enter it places the Spine skeleton at the given local position and
/// restarts it at normal speed with the brush clip. It calls OnExit at once, while OnComplete waits
/// for the clip to finish.
/// </summary>
public sealed class HDBrushHandBoosterView : BoosterAnimationViewAbstract
{

    private const string BOOSTER_FX = "Paint_Brush_Animation";

    public HDBrushHandBoosterView()
        : base(BoosterType.BRUSH)
    {
    }


    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnter(global::UnityEngine.Vector3 localPosition)
    {
        base.OnEnter(localPosition);
        skeletonGraphic.transform.localPosition = localPosition;

        skeletonGraphic.AnimationState.ClearTracks();
        skeletonGraphic.timeScale = 1;
        global::Spine.TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, BOOSTER_FX, false);
        trackEntry.Complete += delegate
        {
            OnComplete();
        };
        OnExit();
    }
}
