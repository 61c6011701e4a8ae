/*
 * Shows a kakapo whose skin is chosen by its color, with Spine clips for moving, for taps, and for
 * a flight off the board when destroyed. Moving plays Move once and then returns to Idle Still. A
 * select or a refused swap plays Flap Tap only from Idle Still, so neither interrupts a move.
 * Destruction loops Move, lifts the bird above other UI with its own Canvas, and chains four
 * half-second tweens before calling onFinishDestroying.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public sealed class ElementKakapoView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;

    public ElementKakapoView() : base()
    {
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        SetColor((ElementKakapo.Color)elementData.color);
    }

    private void SetColor(ElementKakapo.Color color)
    {
        if (color == ElementKakapo.Color.BLUE)
        {
            skeletonGraphic.Skeleton.SetSkin("Blue");
        }
        else if (color == ElementKakapo.Color.TEAL)
        {
            skeletonGraphic.Skeleton.SetSkin("Teal");
        }
        else // default is magenta
        {
            skeletonGraphic.Skeleton.SetSkin("Magenta");
        }
    }

    protected override void OnBeginMoving(Sequence sequence, bool isWaterTrack = false)
    {
        // Animations of the kakapos
        base.OnBeginMoving(sequence, isWaterTrack);

        skeletonGraphic.AnimationState.ClearTrack(0);// Reset back to idle so when the next move happens it doesn't overlap/crash
        skeletonGraphic.AnimationState.SetAnimation(0, "Move", false).Complete += delegate
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "Idle Still", false);
        };
        // As the last sibling, the moving bird draws over its neighbours.
        gameObject.transform.SetAsLastSibling();
    }

    public override void OnSelectedSpecial()
    {
        if (skeletonGraphic.AnimationState.GetCurrent(0).Animation.Name == "Idle Still")
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "Flap Tap", false).Complete += delegate
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "Idle Still", false);
            };
        }
    }

    public override void OnSwapRefusedSpecial()
    {
        if (skeletonGraphic.AnimationState.GetCurrent(0).Animation.Name == "Idle Still")
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "Flap Tap", false).Complete += delegate
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "Idle Still", false);
            };
        }
    }

    public override void startDestroying()
    {
        skeletonGraphic.AnimationState.ClearTrack(0);
        skeletonGraphic.AnimationState.SetAnimation(0, "Move", true);

        // A Canvas with override sorting at order 5 draws the skeleton above the surrounding UI
        // during the flight; it is removed at the end.
        Canvas kakapoCanvas = skeletonGraphic.gameObject.AddComponent<Canvas>();
        kakapoCanvas.overrideSorting = true;
        kakapoCanvas.sortingOrder = 5;

        // Fly upwards in a zigzag path, first away from the nearer side, then back
        float flyingDistanceX = Screen.height * (transform.localPosition.x >= 0 ? -.15f : .15f);
        // Both distances scale with Screen.height. Example with height 1000 and x at or right of
        // 0: the X distance is -150 and Y is 200. The four steps move by (-75, +50), (-75, +50),
        // (+75, +70) and (+75, +70), ending at the starting x and 240 higher after 2 s.
        float flyingDistanceY = Screen.height * .2f;
        Sequence seq = DOTween.Sequence();
        // Each later step starts from a callback and reads localPosition at that moment, so every
        // move is relative to where the previous one ended. The x and y eases swap between steps
        // to curve the path.
        seq.Append(transform.DOLocalMoveX(transform.localPosition.x + flyingDistanceX * .5f, .5f).SetEase(Ease.InSine))
            .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * .25f, .5f).SetEase(Ease.OutSine))
            .AppendCallback(delegate ()
            {
                DOTween.Sequence().Append(transform.DOLocalMoveX(transform.localPosition.x + flyingDistanceX * .5f, .5f).SetEase(Ease.OutSine))
                .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * .25f, .5f).SetEase(Ease.InSine))
            .AppendCallback(delegate ()
            {
                DOTween.Sequence().Append(transform.DOLocalMoveX(transform.localPosition.x - flyingDistanceX * .5f, .5f).SetEase(Ease.InSine))
                .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * .35f, .5f).SetEase(Ease.OutSine))
            .AppendCallback(delegate ()
            {
                DOTween.Sequence().Append(transform.DOLocalMoveX(transform.localPosition.x - flyingDistanceX * .5f, .5f).SetEase(Ease.OutSine))
                .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * .35f, .5f).SetEase(Ease.InSine))
                .AppendCallback(delegate()
                {
                    // Removing the added Canvas returns the skeleton to normal sorting before the
                    // base class finishes destruction.
                    Destroy(kakapoCanvas);
                    onFinishDestroying();
                });
            });
            });
        });
    }
}
