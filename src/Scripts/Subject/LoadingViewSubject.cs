/// <summary>
/// This subject class notify class which is attached with <code>ObserverInterface</code>
/// whenever the state is changed.
/// </summary>
using UnityEngine;
using DG.Tweening;

public sealed class LoadingViewSubject : ObservationSubject
{
    public enum State { NONE, CHANGE, SHOW, HIDE }

    private State state;

    public LoadingViewSubject()
    {
        this.state = State.NONE;
    }

    public State GetState()
    {
        return state;
    }

    public void SetState(State newState)
    {
        // Notifies only on a real change, so setting the same state twice notifies once.
        if (state != newState)
        {
            state = newState;

            Notify();
        }
    }
}
