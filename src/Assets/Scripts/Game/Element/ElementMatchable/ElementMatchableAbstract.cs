/*
 * Matchable element: a successful match that contains it clears it, and any other hit goes to the
 * base rules. Matches returns the element itself or null, depending on the overridable isMatched
 * test.
 */
using UnityEngine;
using strange.extensions.injector.api;

public abstract class ElementMatchableAbstract : ElementAbstract, IElementMatchable {

    public ElementMatchableAbstract(ElementType type) : base(type){ }

    protected override bool onHit(object sender)
    {
        bool isProcessed = false;

        ElementMatches matches = sender as ElementMatches;

        if (matches != null && matches.Success && matches.Contains (this))
        {
            // The flag is passed as clear's visible argument. A straight horizontal or vertical
            // match of three or fewer clears visibly; a four-in-a-row or any other shape clears
            // without the view call.
            bool immediate = (matches.Count <= 3) && (matches.Shape == MatchShape.VERTICAL || matches.Shape == MatchShape.HORIZONTAL);
            clear(immediate);

            isProcessed = true;
        }
        else { isProcessed = base.onHit(sender); }

        return isProcessed;
    }

	protected virtual bool isMatched(IElement pattern)
	{
		// The base test accepts any matchable pattern; colorable subclasses narrow it.
		return pattern is IElementMatchable;
	}
    public IElement Matches(IElement pattern)
    {
        return isMatched(pattern) ? this : null;
    }
}
