/*
 * Egg nest that counts up to three eggs as its charge. An egg counts only when it sits directly
 * above the nest (RC.up). Each counted egg raises the charge and scores. The third egg either
 * marks the nest for removal through the mechanic or, with CLEAR_COMPLETE off, only measures the
 * goal. Any other activator just completes the change.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public class ElementEggNest: ElementChargeableAbstract
{
    public const byte MAX_CHARGE = 3;

    public ElementEggNest(): base(ElementType.EGG_NEST, MAX_CHARGE) {}

    [Inject(ElementType.EGG_NEST)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicEggNest mechanic { get; set; }

    public void CatchEgg(IElement egg) { resist(egg); }

    protected override bool resist(IElement activator)
    {
        bool success = true;
        if (activator is ElementEgg && RC.up == activator.RC)
        {
            int charge = GetCharge();
            if (charge < MAX_CHARGE)
            {
                SetCharge(++charge);
                scoreMeter.score(this, false);

                if (charge == MAX_CHARGE)
                {
                    if (CLEAR_COMPLETE)
                    {
                        mechanic.MarkNestToRemove(this);
                    }
                    else
                    {
                        HDGlobal.LevelConfig.Objective.MeasureGoal(GoalDescriptor, true);
                    }
                }
            }
        }
        else
        {
            CompleteChange();
        }

        return success;
    }

    /// <summary>
    /// This flag is static and shared by every nest, so switching it changes how a full nest is
    /// handled for all of them.
    /// </summary>
    public static bool CLEAR_COMPLETE = true;
}
