/*
 * Base bomb view exposing a serialized skeleton to its subclasses.
 */
using UnityEngine;
using Spine.Unity;

public class ElementBombView : ElementViewAbstract
{
    [SerializeField]
    protected SkeletonGraphic skeletonGraphic;

    public ElementBombView() { }
}
