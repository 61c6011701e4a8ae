/// <summary>
/// Notifies observers on every SetState, even when the state is unchanged. CHANGE is the only state
/// besides NONE.
/// </summary>
public sealed class PlayerLevelProgress : ObservationSubject
{
	public enum State
	{
		NONE = 0,
		CHANGE = 1,
	}

	private State state;

	public PlayerLevelProgress()
	{
		state = State.NONE;
	}

	public State GetState()
	{
		return state;
	}

	public void SetState(State newState)
	{
		state = newState;
		Notify();
	}
}
