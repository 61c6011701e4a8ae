/// <summary>
/// A plank that holds the view of the spider sitting on it
/// </summary>
public sealed class ElementSpiderPlankView : ElementRetainAbstractView
{
}
