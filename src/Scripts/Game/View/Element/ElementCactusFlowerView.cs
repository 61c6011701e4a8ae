/*
 * Shows a cactus flower as a simple sprite element. Blue data gets the blue flower on the top
 * layer and every other colour gets the red one. The back layer is cleared and the auxiliary
 * sprites are reset.
 */
using UnityEngine;

public sealed class ElementCactusFlowerView : ElementSimpleView
{
    [SerializeField]
    Sprite redFlower;
    [SerializeField]
    Sprite blueFlower;
    Material waterCoverMaterial;
    Material topImageMaterial;


    public override void resetSprite(ElementData elementData)
    {
        if (gameObject != null)
        {
            Sprite sprite = (elementData.color== (int)ElementColor.BLUE) ? blueFlower : redFlower;
            setSprite(sprite, ElementSimpleView.ImageLayer.TOP);
            setSprite(null, ElementSimpleView.ImageLayer.BACK);
            resetAuxSprites(elementData);
        }
    }
}
