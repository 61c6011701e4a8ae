/*
 * Plays Spawn once on init; destruction plays a particle burst, then runs the base destruction 0.1
 * s later.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementHoneyView : ElementViewAbstract
{
    public SkeletonGraphic skeletonGraphic;
    public ParticleSystem psHoneyDestroy;
   
    public ElementHoneyView() : base()
    {
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        skeletonGraphic.AnimationState.SetAnimation(0, "Spawn", false);
    }

    public override void startDestroying()
    {
        psHoneyDestroy.Play();
        // Invoke finds Destroy by its name, so renaming that method breaks the deferred call.
        Invoke("Destroy", .1f);
    }

    void Destroy()
    {
        base.startDestroying();
    }
}
