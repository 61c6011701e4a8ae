using strange.extensions.mediation.impl;

/// <summary>
/// A view of the match scene: its context injects it when it awakes.
/// </summary>
public abstract class MatchGameViewAbstract : View
{
}
