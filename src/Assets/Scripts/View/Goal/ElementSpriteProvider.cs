using System.Collections.Generic;
using UnityEngine;

public sealed class ElementSpriteProvider
{
    private Dictionary<string, Sprite> spriteMap = new Dictionary<string, Sprite>();

    /// <summary>
    /// Keys are upper-cased sprite names, and a later sprite with the same upper-cased name
    /// overwrites an earlier one. Lookups must therefore use upper-case keys.
    /// </summary>
    [PostConstruct]
    public void postConstruct()
    {
        Sprite[] elementSprites = Resources.LoadAll<Sprite>("texture/Sprites/elementSprites");

        if (elementSprites != null && elementSprites.Length > 0)
        {
            foreach (Sprite s in elementSprites)
            {
                if (s != null)
                {
                    spriteMap[s.name.ToUpper()] = s;
                }
            }
        }
    }

    /// <summary>
    /// The sprite named after the element type, its colour and its charge (TYPE_COLOR_CHARGE),
    /// else after the type and colour (TYPE_COLOR), else after the type only.
    /// </summary>
    public Sprite fetch(GoalDescriptor goalDescriptor)
    {
        Sprite result = null;

        // Keys come from enum names. For example, type X with colour RED and charge 2 tries
        // X_RED_2, then X_RED, then X. The result is null if none is found.
        string typeName = goalDescriptor.elementType.ToString();
        string colorName = typeName + "_" + ((ElementColor)goalDescriptor.elementColor).ToString();

        if (!spriteMap.TryGetValue(colorName + "_" + goalDescriptor.charge, out result)
            && !spriteMap.TryGetValue(colorName, out result))
        {
            spriteMap.TryGetValue(typeName, out result);
        }

        return result;
    }
}
