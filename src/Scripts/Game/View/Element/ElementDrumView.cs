/*
 * On collection the drum plays its collect clip and spawns a drum-note prefab with a random sprite
 * from sprNotes, half a world unit above the drum. The note rises 0.5 while scaling in with an
 * overshoot, then flies to the goal and is destroyed. The grid is told the action is complete once
 * the note starts its flight.
 */
using UnityEngine;
using System. IO;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public sealed class ElementDrumView : ElementViewAbstract
{
    [SerializeField]
    SkeletonGraphic skeletonGraphic;
    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }
    [SerializeField]
    Sprite[] sprNotes;
    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        skeletonGraphic.AnimationState.SetAnimation(0, "collect_for_test", false);
        GameObject prefab = Resources.Load<GameObject>(Path.Combine("prefab", "drum-note"));
        GameObject gNote = Instantiate(prefab, transform.parent);
        gNote.transform.localPosition = transform.localPosition;
        gNote.transform.position += new Vector3(0, 0.5f);
        // Random.Range with integer bounds excludes the upper bound, so any index from 0 to
        // Length-1 can be picked; sprNotes must not be empty.
        gNote.GetComponent<Image>().sprite = sprNotes[Random.Range(0, sprNotes.Length)];
        gNote.transform.localScale = Vector3.zero;
        DOTween.Sequence().Append(gNote.transform.DOMoveY(gNote.transform.position.y + 0.5f, 0.5f, false)).Join(
            gNote.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack)).AppendCallback(delegate ()
            {
                StartCoroutine(FlyToObjectAfterBeingCollected(gNote, goalView, goalData, BezierType.QUADRATIC, 0.65f, delegate ()
                {
                    Destroy(gNote);
                }));
                gridView.SetElementActionComplete(Token);
            });
    }
}
