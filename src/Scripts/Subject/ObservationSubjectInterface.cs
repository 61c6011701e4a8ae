/// <summary>
/// A subject that notifies its <code>ObserverInterface</code> observers whenever its state is changed.
/// </summary>
public interface ObservationSubjectInterface
{
}
