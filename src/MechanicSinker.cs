/*
 * Base for sinker mechanics. A sinker can be cleared when the base allows it, it is on the grid,
 * and no row below it in its column has a cell. clear collects all such sinkers, retains the
 * mechanic, and rebuilds Elements without them. It then activates and clears each one.
 */
using System.Collections.Generic;
using System.Linq;

public abstract class MechanicSinker : MechanicSpawnableAbstract
{
    public MechanicSinker(ElementType elementType) :
        base(elementType, SpawningBorder.TOP)
    {
    }

    public override void clear()
    {
        ElementList quitElements = new ElementList();

        foreach (IElement sinker in Elements)
        {
            if (canClear(sinker))
            {
                quitElements.Add(sinker);
            }
        }

        if (0 < quitElements.Count)
        {
            retain();

            // Collecting first and rebuilding afterwards keeps Elements unchanged while the
            // foreach above runs over it.
            List<IElement>  updatedElements = Elements.Except(quitElements).ToList<IElement>();

            Elements.Clear();
            Elements.AddRange(updatedElements);

            quitElements.ForEach(e => { e.SetElementActive(); e.clear(); });
        }
    }

    public override bool canClear(IElement element)
    {
        bool retval = false;

        if (base.canClear(element) && grid.ContainsElement(element))
        {
            bool hasCellBelow = false;
            int i = element.RC.row + 1;

            // For a sinker at row 6 in a grid of 8 rows, only row 7 of its column is checked.
            for (; !hasCellBelow && i < grid.RowCount; ++i)
                hasCellBelow = grid[i, element.RC.column] != null;

            retval = !hasCellBelow;
        }

        return retval;
    }
}
