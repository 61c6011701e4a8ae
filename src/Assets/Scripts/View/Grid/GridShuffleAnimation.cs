/*
 * Animates a grid shuffle on a GridView in two phases. Begin marks the given tokens' views as in
 * the air and gathers them at the world origin. Complete moves each element view to its holder's
 * grid position. Each phase runs its moves together in one sequence and calls onComplete once they
 * all finish.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public sealed class GridShuffleAnimation
{
    private const float TWEEN_DURATION = .5f;

    private GridView gridView;

    public GridShuffleAnimation(GridView gridView)
    {
        this.gridView = gridView;
    }

    public void Complete(IEnumerable<ElementData> elementGroup, TweenCallback onComplete)
    {
        // Without a grid view nothing animates and onComplete is never called.
        if (gridView != null)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.OnComplete(onComplete);

            foreach (var elementData in elementGroup)
            {
                var element = gridView.GetElementView(elementData.token);

                if (element == null || element.transform == null)
                    continue;

                var targetLocation = gridView.convertToPosition(elementData.Holder);

                // Join runs all the moves in parallel, so the phase lasts 0.5s however many
                // elements move. Each element's location updates when its own move ends, using the
                // holder captured in that loop iteration.
                sequence.Join(
                    element
                        .transform
                        .DOMove(targetLocation, TWEEN_DURATION)
                        .OnComplete(() => element.UpdateLocation(elementData.Holder)));
            }

            sequence.Play();
        }
    }

    public void Begin(IEnumerable<Token> tokenGroup, TweenCallback onComplete)
    {
        if (gridView != null)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.OnComplete(onComplete);

            foreach (var token in tokenGroup)
            {
                var elementView = gridView.GetElementView(token);

                if (elementView == null
                    || elementView.transform == null)
                    continue;

                elementView.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);

                sequence.Join(
                    elementView
                        .transform
                        .DOMove(Vector3.zero, TWEEN_DURATION));
            }

            sequence.Play();
        }
    }
}
