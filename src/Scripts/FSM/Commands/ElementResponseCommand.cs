/// <summary>
/// Passes an element's action-complete notice, keyed by its token, to the grid.
/// </summary>
public sealed class ElementResponseCommand : MatchGameCommand
{
    public void SetElementActionComplete(Token elementToken)
    {
        grid.SetElementActionComplete(elementToken);
    }
}
