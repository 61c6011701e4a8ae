/// <summary>
/// Keeps calendar elements and stays retained while any exist. On release it clears every one of
/// them, iterating a copy of the list so the loop is unaffected if clearing alters Elements.
/// </summary>
public sealed class MechanicCalendar : MechanicElementAbstract
{
    public MechanicCalendar() : base(ElementType.CALENDAR)
    {
    }

    protected override bool onRetain()
    {
        return base.onRetain() && 0 < Elements.Count;
    }

    protected override void onRelease()
    {
        base.onRelease ();

        new ElementList(Elements).ForEach (e => e.clear());
    }

    public override bool canClear(IElement element)
    {
        var retval = base.canClear(element);

        if (retval)
        {
            CellRC rc = element.RC;

            int i = 0;

            // A calendar may clear only if no cell it covers has a bush or stone blocker on top,
            // looking through cages at what they protect. Rows run down from RC and columns run
            // left from it, so a 2×2 calendar at row 3, column 5 checks (3,5), (3,4), (4,5) and
            // (4,4).
            while(retval && i < element.Size.height)
            {
                rc.row = element.RC.row + i;

                int j = 0;
                
                while (retval && j < element.Size.width)
                {
                    rc.column = element.RC.column - j;

                    retval = CheckAboveCellOnClear(rc);
                    ++j;
                }
                
                ++i;
            }
        }

        return retval;
    }

    private bool CheckAboveCellOnClear(CellRC rc)
    {
        bool retval = false;

        var topElement = grid.getTopElement(rc);

        var cage = topElement as IElementCageable;

        if (cage != null)
            topElement = cage.getProtegee();

        retval = (topElement == null || ((topElement.Type != ElementType.BLOCKER_BUSH) &&
                    (topElement.Type != ElementType.BLOCKER_STONE)));

        return retval;
    }
}
