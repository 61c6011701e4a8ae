/*
 * Plain pair of origin and destination tokens set by its constructor.
 */
using UnityEngine;

public struct ElementSwapData
{
    public Token origin;
    public Token destination;

    public ElementSwapData(Token origin, Token destination)
    {
        this.origin = origin;
        this.destination = destination;
    }
}
