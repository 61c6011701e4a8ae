/*
 * Draws an element with two images: the top shows the sprite for its type, colour and charge, and
 * the back shows its option or nothing. init and onChanged both redraw through resetSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementSimpleView : ElementViewAbstract
{
    public enum ImageLayer
    {
        BACK,
        TOP
    }

    [SerializeField]
    private Image backImage;
    [SerializeField]
    private Image topImage;

    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        resetSprite(elementData);
    }

    public override void onChanged(ElementData elementData)
    {
        resetSprite(elementData);

        base.onChanged(elementData);
    }

    public virtual void resetSprite(ElementData elementData)
    {
        if (gameObject != null)
        {
            setSprite(elementSpriteProvider.fetch(new GoalDescriptor(elementData.type, elementData.color, elementData.charge)), ImageLayer.TOP);
            // The back is cleared first and set again only when there is an option, so an old
            // option's sprite doesn't linger after the option is gone.
            setSprite(null, ImageLayer.BACK);
            resetAuxSprites(elementData);
        }
    }

    /// <summary>
    /// The back layer shows the element's option (the next colour of a colour-changing element) when it has one.
    /// </summary>
    protected void resetAuxSprites(ElementData elementData)
    {
        if (elementData.option != default(GoalDescriptor))
        {
            setSprite(elementSpriteProvider.fetch(elementData.option), ImageLayer.BACK);
        }
    }

    protected void setSprite(Sprite sprite, ImageLayer imageLayer)
    {
        Image image = imageLayer == ImageLayer.TOP ? topImage : backImage;
        if (image != null)
        {
            image.sprite = sprite;
            // A null sprite hides the image instead of drawing an empty one.
            image.enabled = sprite != null;
        }
    }
}
