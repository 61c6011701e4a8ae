using UnityEngine;
using DG.Tweening;
using JsonFx.Json;

public sealed class ElementNestEggView : ElementViewAbstract
{
    public ElementNestEggView() : base()
    {
    }
    
}
