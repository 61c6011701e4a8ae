/// <summary>
/// Spawns cactus flowers from the top border. The parameterless createElement yields kind NONE, and
/// a kind is applied only if the pooled element is a cactus flower.
/// </summary>
public sealed class MechanicCactusFlower : MechanicSpawnableAbstract
{
    public MechanicCactusFlower() : base(ElementType.CACTUS_FLOWER, SpawningBorder.TOP)
    {
    }



    public IElement createElement(ElementCactusFlower.Kind kind)
    {
        IElement    element = base.createElement();

        if (element is ElementCactusFlower)
            (element as ElementCactusFlower).SetKind(kind);

        return element;
    }

    public override IElement createElement()
    {
        return createElement(ElementCactusFlower.Kind.NONE);
    }
}
