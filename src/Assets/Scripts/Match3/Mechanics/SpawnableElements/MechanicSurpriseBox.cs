/*
 * Holds the chance tied to surprise boxes, which spawn from the top border; it starts at 0.2 and
 * is kept within 0 to 1.
 */
using UnityEngine;
public sealed class MechanicSurpriseBox : MechanicSpawnableAbstract
{
    private const float BOOSTER_PROBABILITY_DEFAULT = 0.2f;

    private float boosterProbability;

    public MechanicSurpriseBox() : base(ElementType.SURPRISE_BOX, SpawningBorder.TOP)
    {
        boosterProbability = BOOSTER_PROBABILITY_DEFAULT;
    }

    public float BoosterProbability
    {
        get
        {
            return boosterProbability;
        }
        set
        {
            setBoosterProbability(value);
        }
    }

    public void setBoosterProbability(float probability)
    {
        // Clamps into [0, 1]; for example, 1.5 becomes 1 and -0.3 becomes 0.
        boosterProbability = Mathf.Max(0, Mathf.Min(probability, 1));
    }
}
