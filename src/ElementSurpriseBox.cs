/*
 * A movable surprise box that, when cleared and the mechanic allows it, turns into a random
 * replacement in its own cell. If a uniform roll falls below the mechanic's booster probability,
 * the replacement is a booster picked evenly among vertical stripe, horizontal stripe and square;
 * otherwise it is a cocos element. The box is removed from the grid, and the new element takes its
 * holder and is activated. The view plays a transform from the box's token to the new element's
 * data, and the box is scored. When removal completes, the box is reported to the mechanic.
 */
using System.Collections.Generic;

public sealed class ElementSurpriseBox : ElementResistibleAbstract, IElementMovable
{
    List<BoosterType>   boosterTypeList;
    
    public ElementSurpriseBox () : base(ElementType.SURPRISE_BOX, 0)
    {
        boosterTypeList     = new List<BoosterType>() {
            BoosterType.STRIPE_VERTICAL, BoosterType.STRIPE_HORIZONTAL, BoosterType.SQUARE
        };
    }

    [Inject(ElementType.SURPRISE_BOX)]
    public override strange.extensions.pool.api.IPool       elementPool
                                               { get; set; }

    [Inject]    public MechanicSurpriseBox      mechanic            { get; set; }
    [Inject]    public ElementCreator           elementCreator      { get; set; }
    

    override public void clear(bool visible=true)
    {
        if (mechanic.canClear(this))
        {
            IElement    surprise    = createSurprise();

            // If no element could be created, the box stays as it is.
            if (surprise != null)
            {
                CellHolder      holder  = Holder;
                
                base.clear(false);

                grid.RemoveElement(this);
                grid.setElement(surprise, holder);

                surprise.SetElementActive();

                viewInterface.elementTransformingStart(new Token[] { Token }, surprise.toElementData());
                scoreMeter.score(this, true);
            }
        }
    }

    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete ();
    }

    private IElement createSurprise()
    {
        // With a booster probability of 0.3, a roll of 0.25 yields a booster and a roll of 0.3 or
        // more yields a cocos.
        float   random_value = UnityEngine.Random.Range(0.0f, 1.0f);
        
        return (random_value < mechanic.BoosterProbability) ?
                                createBooster() : createSpecialElement();
    }
    
    private IElement createBooster()
    {
        // Integer Range excludes its upper bound, so the index is 0, 1 or 2.
        int             booster_index   = UnityEngine.Random.Range(0, boosterTypeList.Count);
        BoosterType     booster_type    = boosterTypeList[booster_index];

        return elementCreator.createBooster(booster_type);
    }

    private IElement createSpecialElement()
    {
        return elementCreator.createCocos();
    }
}
