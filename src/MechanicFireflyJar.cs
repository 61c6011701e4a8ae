/// <summary>
/// Reports a missing goal when the firefly objective's remaining count is negative, or when it is
/// positive and larger than the fireflies held by all jars; for example, 5 remaining with jars
/// holding 3 gives true.
/// </summary>
public sealed class MechanicFireflyJar : MechanicSpawnableAbstract
{
    public MechanicFireflyJar() : base(ElementType.FIREFLY_JAR, SpawningBorder.TOP)
    {
    }

    protected override bool CheckOnGoalMissing()
    {
        int fireflies = 0;

        int  missings    =  HDGlobal.LevelConfig.Objective.getGoalRest(new GoalDescriptor(ElementType.FIREFLY, 0, 0));

        if (0 < missings)
        {
            foreach (ElementFireflyJar jar in Elements)
            {
                fireflies += (jar == null ? 0 : jar.GetFireflyCount());
            }
        }

        return (missings < 0 || ((0 < missings) && (fireflies < missings)));
    }
}
