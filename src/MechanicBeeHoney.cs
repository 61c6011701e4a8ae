/// <summary>
/// Spawns bees from the top border and separately tracks the honey it hands out. Honey instances
/// come from the honey type's pool, which is fetched in init, and each one is kept in a group.
/// canClear and clear send honey to that group and every other type to the base mechanic. reset
/// empties the group along with the base state.
/// </summary>
public sealed class MechanicBeeHoney : MechanicSpawnableAbstract
{
    ElementType         spreadType;
    strange.extensions.pool.api.IPool               spreadPool;

    /// <summary>
    /// Holds the honey created by spawnBeeHoney; only elements in this list can be cleared as
    /// honey.
    /// </summary>
    ElementList         spreadGroup = new ElementList(10);

    public MechanicBeeHoney() : base(ElementType.BEE, SpawningBorder.TOP)
    {
        spreadType  = ElementType.BEE_HONEY;
    }

    public override void init()
    {
        base.init ();

        // The pool is looked up here, so spawnBeeHoney relies on init having run first.
        spreadPool  = elementCreator.getElementPool(spreadType);
    }

    public IElement spawnBee()
    {
        return createElement();
    }

    public IElement spawnBeeHoney()
    {
        IElement     honey   = spreadPool.GetInstance() as IElement;

        // A null from the pool is returned as it is and is not tracked.
        if(honey != null)
            spreadGroup.Add(honey);

        return honey;
    }

    public override bool canClear(IElement element)
    {
        bool    retval  = false;

        if (element != null)
        {
            if (element.Type == spreadType)
                retval = canClearBeeHoney(element);
            else
                retval = base.canClear(element);
        }

        return retval;
    }

    public override bool clear(IElement element)
    {
        bool    retval  = false;

        if (element != null)
        {
            // Honey is cleared only while it is still in the group, so clearing the same honey
            // twice returns false the second time.
            if (element.Type == spreadType)
                retval  = clearBeeHoney(element);
            else
            {
                base.clear(element);
                retval  = true;
            }
        }

        return retval;
    }

    bool canClearBeeHoney(IElement element)
    {
        return element != null && spreadGroup.Contains(element);
    }

    bool clearBeeHoney(IElement element)
    {
        bool    retval  = false;

        if (canClearBeeHoney(element))
        {
            spreadGroup.Remove(element);
            retval  = true;
        }

        return retval;
    }

    public override void reset()
    {
        base.reset();

        spreadGroup.Clear();
    }
}
