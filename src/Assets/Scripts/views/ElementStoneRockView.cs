/*
 * Swaps an element's sprite to match its remaining charge, using charge as an index into
 * spriteByCharge, and restores the default sprite when the element flies to a goal. The sprite
 * update runs after base init, and before base onChanged, which reports the change to the grid.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public sealed class ElementStoneRockView : ElementViewAbstract
{
    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }

    [SerializeField]
    private Image skin;
    [SerializeField]
    private Sprite defaultSprite;
    [SerializeField]
    private Sprite[] spriteByCharge;

    [SerializeField]
    private ParticleSystem psDestroy01;
    [SerializeField]
    private ParticleSystem psDestroy02;
    [SerializeField]
    private ParticleSystem psDestroy03;
    [SerializeField]
    private ParticleSystem psDestroy04;

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        SetSkin(elementData);
    }

    public override void onChanged(ElementData elementData)
    {
        SetSkin(elementData);

        base.onChanged(elementData);
    }

    /// <summary>
    /// Charge must be a valid index into spriteByCharge; otherwise the current sprite is left as it
    /// is, for example with charge 3 and three sprites.
    /// </summary>
    private void SetSkin(ElementData elementData)
    {
        if (elementData.charge >= 0 && spriteByCharge != null && elementData.charge < spriteByCharge.Length)
            SetSkin(spriteByCharge[elementData.charge]);
    }


    private void SetSkin(Sprite sprite)
    {
        if (gameObject != null && skin != null)
        {
            skin.sprite = sprite;
        }
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        SetSkin(defaultSprite);

        base.startFlyingToGoal(goalView, goalData);
    }
}
