/*
 * Shows a nest whose Image sprite is taken from nestStates by the element's charge, on init and on
 * every state change.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class ElementNestView : ElementViewAbstract
{
    [SerializeField]
    public Image skin;

    [SerializeField]
    public Sprite[] nestStates;

    public ElementNestView() : base()
    {
    }

    // Change sprite to the state indicated by elementData.charge
    void ResetView(ElementData elementData)
    {
        // A charge outside the array, or a missing Image, keeps the current sprite; with three
        // sprites, charge 2 shows nestStates[2].
        if (skin != null && elementData.charge >= 0 && elementData.charge < nestStates.Length)
        {
            skin.sprite = nestStates[elementData.charge];
        }
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);                
        ResetView(elementData);
    }

    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        base.onChanged(elementData);
    }
}
