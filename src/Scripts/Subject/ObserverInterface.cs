/// <summary>
/// A class attached to an <code>ObservationSubject</code> is updated whenever the subject's state is changed.
/// </summary>
public interface ObserverInterface
{
    /// <summary>
    /// The changed subject is passed in, so one observer can watch several subjects.
    /// </summary>
    void Update(ObservationSubjectInterface theChangedSubject);
}
