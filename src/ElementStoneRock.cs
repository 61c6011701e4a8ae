/// <summary>
/// A resistible stone-rock element with a maximum charge of four, whose pool is injected under its
/// element type.
/// </summary>
public class ElementStoneRock : ElementResistibleAbstract
{
    public  const   int     MAX_CHARGE = 4;

    public ElementStoneRock() : base(ElementType.STONE_ROCK, MAX_CHARGE)
    {
    }

    [Inject(ElementType.STONE_ROCK)]
    public override strange.extensions.pool.api.IPool       elementPool
                                               { get; set; }
}
