
/// <summary>
/// Holds a hand booster's phase, type and target cell, calling the inherited Notify whenever the
/// phase is set. SetBoosterType stores type and cell before setting ENTER, so anything run by that
/// Notify reads the new values; later phase changes keep them.
/// </summary>
public class HandBoosterSubject: ObservationSubject
{
    public enum State
    {
        NONE,
        ENTER,
        EXIT
    };

    private State state;
    private BoosterType boosterType;
    private CellRC targetCell;

    public HandBoosterSubject()
    {
        this.state = State.NONE;
        this.boosterType = BoosterType.NONE;        
        this.targetCell = CellRC.Undefined;
    }

    public State GetState() { return this.state; }

    public void SetState(State newState)
    {
        this.state = newState;
        this.Notify();
    }

    public BoosterType GetBoosterType() { return this.boosterType; }

    public void SetBoosterType(BoosterType boosterType, CellRC targetCell)
    {
        this.boosterType = boosterType;
        this.targetCell = targetCell;
        this.SetState(State.ENTER);
    }
   
    public CellRC GetTargetCell() { return this.targetCell; }
}
