/// <summary>
/// A mechanic that can be released through its single release method.
/// </summary>
public interface MechanicInterface
{
	void release();
}
