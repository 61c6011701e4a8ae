/// <summary>
/// A booster element with its type; activate may take an activator and cell.
/// </summary>
public interface IBoostable
{
    BoosterType BoosterType { get; }

    void activate(object activator = null, CellRC? rc = null);
}
