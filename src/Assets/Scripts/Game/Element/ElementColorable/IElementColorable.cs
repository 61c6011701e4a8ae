/// <summary>
/// An element whose colour can be read and changed.
/// </summary>
public interface IElementColorable
{
    ElementColor Color { get; set; }
}
