/*
 * Defines the cactus, a spreadable element carrying a flower color, and the cactus flower, a
 * movable matchable piece with a red or blue kind. Both reset their color to NONE when reused from
 * the pool. Both setters turn a NONE request into a random red or blue pick through RandomKind, so
 * a color set through them is never NONE. The color feeds the goal descriptor and the color field
 * of the serialized data. Clearing and removal of the flower are gated and reported through the
 * cactus flower mechanic.
 */
using strange.extensions.pool.api;
using strange.extensions.injector.api;
using System;

public sealed class ElementCactus: ElementSpreadableAbstract
{
    public const byte MAX_FLOWER_SPREADS = 3;
    /// <summary>
    /// These are charge values: 0 marks a cactus with a flower and 1 a cactus without one. The
    /// constructor hands NO_FLOWER_CHARGE to the spreadable base.
    /// </summary>
    public const byte WITH_FLOWER_CHARGE = 0;
    public const byte NO_FLOWER_CHARGE = 1;
    const byte MAX_CHARGE = 1;

    ElementCactusFlower.Kind flowerColor;

    public ElementCactus(): base(ElementType.CACTUS, NO_FLOWER_CHARGE, MAX_FLOWER_SPREADS)
    {
        flowerColor = ElementCactusFlower.Kind.NONE;
    }

    [Inject(ElementType.CACTUS)]
    public override MechanicSpreadableAbstract mechanic { get; set; }
    /// <summary>
    /// Goals are keyed by type, flower color and current charge, so a flowered cactus and a bare
    /// one are counted separately.
    /// </summary>
    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, (int)flowerColor, GetCharge()); } }

    public override void onInstantiated()
    {
        base.onInstantiated();
        flowerColor = ElementCactusFlower.Kind.NONE;
    }

    public void SetFlowerColor(ElementCactusFlower.Kind value)
    {
        // Passing NONE asks for a random red or blue flower. Any other kind is stored as given.
        flowerColor = (value == ElementCactusFlower.Kind.NONE) ? ElementCactusFlower.RandomKind() : value;
    }

    public ElementCactusFlower.Kind GetFlowerColor()
    {
        return flowerColor;
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        data.color = (int)flowerColor;

        return data;
    }
}

public sealed class ElementCactusFlower: ElementMatchableAbstract, IElementMovable
{
    public enum Kind: int { NONE = 0, RED = 1, BLUE = 2 }
    public const ElementCactusFlower.Kind DEFAULT_KIND = Kind.RED;

    Kind kind;

    public ElementCactusFlower(): base(ElementType.CACTUS_FLOWER)
    {
        kind = Kind.NONE;
    }

    [Inject]
    public MechanicCactusFlower mechanic { get; set; }
    public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, (int)kind); } }

    public override void onInstantiated()
    {
        base.onInstantiated();
        kind = Kind.NONE;
    }

    public static Kind RandomKind()
    {
        // The integer Range(0, 100) yields 0 to 99. Values below 50 give RED, so each kind comes
        // up half the time.
        int value = UnityEngine.Random.Range(0, 100);
        return value < 50 ? Kind.RED : Kind.BLUE;
    }

    public void SetKind(Kind value)
    {
        kind = (value == Kind.NONE) ? RandomKind() : value;
    }

    public Kind GetKind()
    {
        return kind;
    }

    protected override bool isMatched(IElement pattern)
    {
        ElementCactusFlower thatFlower = pattern as ElementCactusFlower;
        // A flower matches only a flower of the same kind, and only if the base rule also agrees.
        // For example, RED against BLUE, or against a non-flower, returns false.
        return thatFlower != null && thatFlower.kind == kind && base.isMatched(pattern);
    }

    public override ElementData toElementData()
    {
        ElementData data = base.toElementData();
        data.color = (int)kind;

        return data;
    }

    public override void clear(bool visible = true)
    {
        // When the mechanic refuses, nothing is cleared. OnRemoveComplete then informs the
        // mechanic before the base cleanup runs.
        if (mechanic.canClear(this)) { base.clear(visible); }
    }

    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }
}
