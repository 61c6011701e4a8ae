/*
 * Bush view. init shows the flower or bush idle depending on charge, a change to charge 0 plays
 * the flower hit with particles, and destroying shows the bush particles and delays the base
 * destroy by 0.1 s.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementBushView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    private ParticleSystem psBushDestroy;
    [SerializeField]
    private ParticleSystem psFlowerBushDestroy;

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        if (skeletonGraphic != null)
        {
            // Charge 1 shows the flower idle; any other charge, including 0, shows the bush idle.
            if (elementData.charge == 1)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "flower idle", false);
            }
            else
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "bush idle", false);
            }
        }
    }

    public override void onChanged(ElementData elementData)
    {
        // Runs before the base onChanged, so the hit animation and particles start first.
        if (elementData.charge == 0 &&  skeletonGraphic != null && psFlowerBushDestroy != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "flower hit", false);

            psFlowerBushDestroy.gameObject.SetActive(true);
            psFlowerBushDestroy.Play();
        }

        base.onChanged(elementData);
    }

    /// <summary>
    /// Play particle bush destroy effect
    /// we have to delay because we have to wait for bush to animate hit animation
    /// </summary>
    public override void startDestroying()
    {
        // show destroy effect
        if (psBushDestroy != null)
        {
            psBushDestroy.gameObject.SetActive(true);
        }

        // Invoke looks up Destroy by name, so renaming that method stops the base destroy.
        Invoke("Destroy", 0.1f);
    }

    private void Destroy()
    {
        base.startDestroying();
    }
}
