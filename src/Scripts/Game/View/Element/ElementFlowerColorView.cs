/*
 * Shows a flower whose colored petal images are layered over a back image. A state change brings
 * the petal matching the element's option color to the top of its siblings, so it draws above the
 * others. init scales the view to 1.1 on x and y.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class ElementFlowerColorView : ElementViewAbstract
{
    [SerializeField]
    public GameObject BackImage;

    [SerializeField]
    public GameObject RedPetal;

    [SerializeField]
    public GameObject BluePetal;

    [SerializeField]
    public GameObject OrangePetal;

    [SerializeField]
    public GameObject PurplePetal;

    [SerializeField]
    public GameObject GreenPetal;

    [SerializeField]
    public GameObject YellowPetal;

    Vector3 myScale = new Vector3(1.1f, 1.1f, 1f);

    public ElementFlowerColorView() : base()
    {
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        transform.localScale = myScale;
    }

    public override void onChanged(ElementData elementData)
    {
        ElementColor color = (ElementColor)elementData.option.elementColor;

        decolorize(color);

        base.onChanged(elementData);
    }

    public void decolorize(ElementColor color)
    {
        Image petal = getPetalImage(color);
        // A missing petal object, or one without an Image component, leaves the layering
        // unchanged.
        if (petal != null)
        {
            // As the last sibling in the UI hierarchy, this petal renders after its siblings and
            // so appears above them.
            petal.transform.SetAsLastSibling();
        }
    }

    Image getPetalImage(ElementColor color = ElementColor.NONE)
    {
        Image image = null;
        GameObject petal = getPetal(color);
        if (petal != null)
        {
            image = petal.GetComponent<Image>();
        }

        return image;
    }

    /// <summary>
    /// Each of the six colors maps to its own petal; NONE and any other value fall through to the
    /// back image.
    /// </summary>
    GameObject getPetal(ElementColor color = ElementColor.NONE)
    {
        GameObject petal = null;

        switch (color)
        {
            case ElementColor.RED:
                {
                    petal = RedPetal;
                }
                break;
            case ElementColor.BLUE:
                {
                    petal = BluePetal;
                }
                break;
            case ElementColor.ORANGE:
                {
                    petal = OrangePetal;
                }
                break;
            case ElementColor.PURPLE:
                {
                    petal = PurplePetal;
                }
                break;
            case ElementColor.GREEN:
                {
                    petal = GreenPetal;
                }
                break;
            case ElementColor.YELLOW:
                {
                    petal = YellowPetal;
                }
                break;
            default:
            case ElementColor.NONE:
                {
                    petal = BackImage;
                }
                break;
        }

        return petal;
    }
}
