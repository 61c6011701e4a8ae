/*
 * On destroy, spawns the prefab/cage-destroy effect at the element's local position under the same
 * parent, then runs the base destroy.
 */
using UnityEngine;
using System. IO;
using DG.Tweening;

public sealed class ElementCageView : ElementRetainAbstractView
{
    public override void startDestroying()
    {

        GameObject cagePrefab = Resources.Load<GameObject>(Path.Combine("prefab", "cage-destroy"));
        GameObject cage = Instantiate(cagePrefab, transform.parent);
        cage.transform.localPosition = transform.localPosition;
        base.startDestroying();
    }
}
