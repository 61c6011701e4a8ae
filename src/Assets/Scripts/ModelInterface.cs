/// <summary>
/// This class acts as an interface for view classes
/// </summary>
public sealed class ModelInterface
{
    /// <summary>
    /// The injection container fills these properties, and the callbacks below call Execute on them
    /// with no null check, so injection must finish before any view calls in.
    /// </summary>
    [Inject]
    public LevelReplayRequestCommand levelReplayRequestCommand
    {
        get;
        set;
    }

    [Inject]
    public LevelReplayCommand levelReplayCommand
    {
        get;
        set;
    }

    [Inject]
    public AddMovesCommand addMovesCommand
    {
        get;
        set;
    }

    [Inject]
    public GridCompleteCommand gridCompleteCommand
    {
        get;
        set;
    }
    #region callbacks from views

    public void addMoves()
    {
        addMovesCommand.Execute();
    }

    public void replayLevel()
    {
        levelReplayCommand.Execute();
    }

    public void requestLevelReplay()
    {
        levelReplayRequestCommand.Execute();
    }

    public void rollbackLevel()
    {
        HDRoomRoot.LoadScene();
    }

    public bool elementNeedsToFlyToGoal(GoalDescriptor descriptor)
    {
        // True while the level objective still has a positive rest for this goal: a rest of 2
        // gives true, and a rest of 0 gives false.
        return HDGlobal.LevelConfig.Objective.getGoalRest(descriptor) > 0;
    }

    #endregion
}
