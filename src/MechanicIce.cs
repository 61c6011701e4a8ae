/*
 * Ice mechanic that spreads ice to one element on each release unless something retained ice
 * during that turn. Clearing an ice element, or calling RetainIce, sets a flag that suppresses the
 * next spread and is then reset. To spread, it tries random tracked elements, up to 81 times,
 * asking the grid for the next replaceable element near each. The first one found is wrapped in
 * new ice, and the replace command puts the ice in its place. Ice generators come from their own
 * pool and are added to the tracked elements, so they can seed spreading.
 */
using System.Linq;

public sealed class MechanicIce : MechanicElementAbstract
{
    bool       iceIsRetained = false;

    public MechanicIce() : base(ElementType.ICE)
    {
    }

    [Inject(ElementType.ICE_GENERATOR)]
    public strange.extensions.pool.api.IPool         iceGeneratorPool                    { get; set; }

    [Inject]
    public ElementReplaceCommand           elementReplaceCommand               { get; set; }


    public override bool    canClear(IElement element)
    {
        // Only ElementIce instances can be cleared through this mechanic, even though generators
        // are tracked in the same list.
        return (element is ElementIce && base.canClear(element));
    }

    public override bool    clear(IElement element)
    {
        bool    retval  = base.clear(element);

        if (retval)
            iceIsRetained = true;

        return retval;
    }

    public ElementIce       createIce()
    {
        return (createElement() as ElementIce);
    }

    public ElementIceGenerator   createIceGenerator()
    {
        ElementIceGenerator     generator     = iceGeneratorPool.GetInstance() as ElementIceGenerator;

        if (generator != null)
            Elements.Add(generator);

        return generator;
    }

    public void RetainIce()
    {
        iceIsRetained = true;
    }

    protected override void     onRelease()
    {
        base.onRelease();

        if(iceIsRetained)
            iceIsRetained   = false;
        else
            spreadIce();
    }

    void    spreadIce()
    {
        IElement    targetElement   = findFreezingElement();

        if (targetElement != null)
        {
            ElementIce    ice = createIce();

            if (ice != null)
            {
                // The target becomes the ice's protegee before the replace command swaps the ice
                // into its position.
                ice.setProtegee(targetElement);

                elementReplaceCommand.setReplacement(targetElement, ice);
                elementReplaceCommand.Execute();
            }
        }
    }

    IElement   findFreezingElement()
    {
        IElement    result  = null;

        // Picks are made with replacement, so the same element may be tried more than once; with
        // no tracked elements the loop does not run and null is returned.
        for (int c = Elements.Count(), i = 0; (0 < c) && (result == null) && (i < 81); i++)
        {
            int     index   = UnityEngine.Random.Range(0, c);
            IElement iceElem = Elements.ElementAt(index);

            if(iceElem != null)
                result  = grid.FindNextReplaceableElement(iceElem.RC);
        }

        return result;
    }
}
