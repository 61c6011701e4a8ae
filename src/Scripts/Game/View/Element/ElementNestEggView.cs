/*
 * Egg view with no behaviour beyond what ElementViewAbstract provides.
 */
using UnityEngine;
using DG.Tweening;

public sealed class ElementNestEggView : ElementViewAbstract
{
    public ElementNestEggView() : base()
    {
    }
    
}
