/*
 * Base for hand-booster animation views. Each instance observes HandBoosterSubject from Start
 * until OnDestroy, and when the subject reports ENTER for this view's booster type, it turns the
 * target cell into a grid-local position and passes it to OnEnter. Subclasses override the three
 * hooks: OnExit moves the subject to EXIT and OnComplete hides the skeleton.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using Spine.Unity;
public abstract class BoosterAnimationViewAbstract : View, ObserverInterface
{
    protected BoosterType boosterType;

    GridView gridView;

    [SerializeField]
    protected SkeletonGraphic skeletonGraphic;
    [SerializeField]
    protected AudioSource audioSource;

    [Inject]
    public HandBoosterSubject handBoosterSubject
    {
        get;
        set;
    }

    public BoosterAnimationViewAbstract(BoosterType boosterType)
    {
        this.boosterType = boosterType;
    }

    protected override void Start()
    {
        base.Start();

        gridView = FindObjectOfType<GridView>();

        handBoosterSubject.Attach(this);
        skeletonGraphic.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        handBoosterSubject.Detach(this);

        base.OnDestroy();
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        if (theChangedSubject == handBoosterSubject && handBoosterSubject.GetState() == HandBoosterSubject.State.ENTER && handBoosterSubject.GetBoosterType() == boosterType)
        {
            Vector3 localPosition = gridView.convertToLocalPosition(handBoosterSubject.GetTargetCell());
            // Divides the grid's x scale by 1.05; BoosterOctopusView multiplies x by 1.05 again,
            // so with grid scale 1 the x coordinate ends up unchanged.
            localPosition *= gridView.transform.localScale.x / 1.05f;
			OnEnter(localPosition);
        }
    }

    protected virtual void OnEnter(Vector3 localPosition)
    {
        skeletonGraphic.gameObject.SetActive(true);
    }

    protected virtual void OnExit()
    {
        handBoosterSubject.SetState(HandBoosterSubject.State.EXIT);
    }

    protected virtual void OnComplete()
    {
        skeletonGraphic.gameObject.SetActive(false);
    }
}
