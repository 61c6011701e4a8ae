/*
 * Destruction spawns the snow-destroy effect as a sibling at this view's local position, so the
 * effect is not a child of the view being destroyed.
 */
using System.IO;
using UnityEngine;

public sealed class ElementIceView : ElementRetainAbstractView
{
    
    public ElementIceView() : base()
    {
    }

    public override void startDestroying()
    {
        GameObject prefab = Resources.Load<GameObject>(Path.Combine("prefab", "snow-destroy"));
        GameObject snowView = Instantiate(prefab, transform.parent);
        snowView.transform.localPosition =  transform.localPosition;
        base.startDestroying();
    }
}
