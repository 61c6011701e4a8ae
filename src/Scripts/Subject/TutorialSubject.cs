/// <summary>
/// Holds a tutorial state and notifies observers on every SetState. NONE is the only state defined.
/// </summary>
public sealed class TutorialSubject : ObservationSubject
{
	public enum State
	{
		NONE = 0,
	}

	private State state;

	public TutorialSubject()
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
