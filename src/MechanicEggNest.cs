/// <summary>
/// Tracks eggs spawned from the top and nests created through it. In clear, an egg escapes when a
/// nest sits directly below it or when no row below it in its column has a cell. An escaped egg
/// retains the mechanic, leaves the list, is caught by the nest if there is one, and is cleared.
/// When ElementEggNest.CLEAR_COMPLETE is set, nests created or marked at full charge are queued and
/// cleared on the next release if they are still full. The queue is emptied after every release.
/// </summary>
public sealed class MechanicEggNest : MechanicSpawnableAbstract
{
    ElementList nestsToRemove = new ElementList(10);

    public MechanicEggNest() : base(ElementType.EGG, SpawningBorder.TOP)
    {
    }
    


    public IElement CreateNest(int charge = 0)
    {
        var retval =  elementCreator.CreateNest(charge);

        // Only a new nest at full charge is queued, for example one created with a charge equal to
        // its MaxCharge.
        if (ElementEggNest.CLEAR_COMPLETE)
            MarkNestToRemove(retval);

        return retval;
    }

    public void MarkNestToRemove(IElement element)
    {
        var nest = element as ElementEggNest;

        if (nest != null && nest.GetCharge() == nest.MaxCharge)
            nestsToRemove.Add(element);
    }

    public override void clear()
    {
        for (int i = 0; i < Elements.Count; )
        {
                var element = Elements[i];
                var escaped = false;

                if (grid.ContainsElement(element))
                {
                    var underNest = FindNestBelowEgg(element);

                    // escaped starts true and stays true only while each lower cell is missing, so
                    // an egg with any existing cell below it (and no nest) does not escape.
                    if (!(escaped = (underNest != null)))
                    {
                        escaped = true;
                    
                        for (CellRC rc = element.RC.down; escaped && grid.hasCell(rc) ; rc = rc.down)
                        {
                            escaped = (grid.getCell(rc) == null);
                        }
                    }

                    if (escaped)
                    {
                        retain();

                        // The index is not advanced after RemoveAt, so the next egg, now at slot
                        // i, is checked too.
                        Elements.RemoveAt(i);

                        if (underNest != null)
                            underNest.CatchEgg(element);

                        element.clear();
                    }
                    else
                    {
                        ++i;
                    }
                }
                else
                {
                    ++i;
                }

        }
    }

    private ElementEggNest FindNestBelowEgg(IElement egg)
    {
        ElementEggNest retval = null;

        // Returns null unless the egg is an ElementEgg tracked here and on the grid; only the top
        // element directly below the egg counts.
        if ((egg is ElementEgg) && Contains(egg) && grid.ContainsElement(egg))
            retval = grid.getTopElement(egg.RC.down) as ElementEggNest;

        return retval;
    }

    protected override void onRelease()
    {
        base.onRelease();

        if (ElementEggNest.CLEAR_COMPLETE)
        {

            for (int i = 0; i < nestsToRemove.Count; )
            {
                ElementEggNest nest = nestsToRemove[i] as ElementEggNest;

                if (nest != null && nest.GetCharge() == nest.MaxCharge)
                {
                    nestsToRemove.RemoveAt(i);
                    nest.SetElementActive();
                    nest.clear();
                }
                else
                {
                    ++i;
                }
            }
        }

        // Nests that were not cleared this release, such as those below full charge, are dropped
        // from the queue rather than kept.
        nestsToRemove.Clear();
    }
}
