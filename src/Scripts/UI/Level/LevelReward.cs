/// <summary>
/// A reward paired with a target level and a notice level.
/// </summary>
public sealed class LevelReward
{
    public LevelNumber noticeLevel;
    public LevelNumber targetLevel;
    public Reward reward;
}
