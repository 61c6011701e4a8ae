/*
 * A resistible cage that holds one protected element. Once its charge is spent, a hit removes the
 * cage and puts the protected element on the same cell, active, while the view deletes the cage
 * and the score meter counts it.
 */
using UnityEngine;

public abstract class ElementCageAbstract : ElementResistibleAbstract, IElementCageable {
    private IElement protegee;

    public ElementCageAbstract(ElementType elementType, int maxCharge = 0) : base(elementType, maxCharge) { }

    public override void onInstantiated()
    {
        base.onInstantiated();
        protegee = null;
    }

    public IElement getProtegee()
    {
        return protegee;
    }

    public void setProtegee(IElement protegee)
    {
        this.protegee = protegee;
    }

    protected override bool resist(IElement activator = null)
    {
        bool ret = true;
        // With charge left, the base resistible logic decides.
        if (GetCharge() > 0)
        {
			ret = base.resist (activator);
		}
		else
        {
			// The holder is captured before the cage leaves the grid, so the protegee can take the
			// same cell.
			CellHolder holder = Holder;
			// Cage is async clear
			clear (false);

			// View : only remove on grid
			grid.RemoveElement(this);

			// Model : place protegee ON cage's cell
			grid.setElement (protegee, holder);
			// Margin protegee to the next hit command
			protegee.SetElementActive ();

			// View : view update
			viewInterface.DeleteCage (this.Token);
            scoreMeter.score(this, true);
            // Returning false reports that the cage no longer resists.
            ret = false;
        }

        return ret;
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        // The protegee is nested as a child snapshot through the implicit ElementData to
        // ElementChildData conversion.
        if(protegee != null) { data.child = protegee.toElementData(); }

        return data;
    }
}
