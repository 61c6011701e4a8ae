/*
 * Resolves the sprite shown for a goal. After injection, postConstruct indexes the sprites from
 * two Resources folders by upper-cased name. fetch then picks a fixed key for certain element
 * types. It falls back to the injected element sprite provider for any other type, or when that
 * key is absent from the map.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class GoalSpriteProvider
{
    private const string DJEMBE_DRUM_GOAL_SPRITE = "GOAL_WAFFLE";
    private const string COLOR_CHANGING_GOAL_SPRITE = "COLOR_CHANGING";
    private const string CHEST_GOAL_SPRITE = "CHEST_GEM";
    private const string TORCH_GOAL_SPRITE = "TORCH";
    private const string CACTUS_FLOWER_GOAL_SPRITE = "CACTUS_FLOWER";
    private const string SPIDER_GOAL_SPRITE = "SPIDER";
    private const string FRUIT_GOAL_SPRITE = "GOAL_FLOWER";
    private const string PAPER_LANTERN = "PAPER_LANTERN";
    private const string BUTTERFLY = "BUTTERFLY";
    private const string STONE_ROCK = "KEY";
    private const string FIREFLY = "FIREFLY";
    private const string SPREADING_GRASS = "SPREADING_KNIT";

    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }


    /// <summary>
    /// Keys are upper-cased sprite names, so the upper-case constants match whatever casing the
    /// asset has; two sprites whose names differ only in case share one key.
    /// </summary>
    private Dictionary<string, Sprite> spriteMap = new Dictionary<string, Sprite>();

    [PostConstruct]
    public void postConstruct()
    {
        // Goal sprites go in first, so the element folder loaded next overwrites any goal sprite
        // with the same upper-cased name.
        Sprite[] abstractElementSprites = Resources.LoadAll<Sprite>("texture/Sprites/goalSprites");

        if (abstractElementSprites != null && abstractElementSprites.Length > 0)
        {
            foreach (Sprite s in abstractElementSprites)
            {
                if (s != null)
                {
                    string name = s.name.ToUpper();
                    // Indexer assignment instead of Add, so a repeated name replaces the earlier
                    // sprite rather than throwing.
                    spriteMap[name] = s;
                }
            }
        }

        abstractElementSprites = Resources.LoadAll<Sprite>("texture/Sprites/elementSprites");

        if (abstractElementSprites != null && abstractElementSprites.Length > 0)
        {
            foreach (Sprite s in abstractElementSprites)
            {
                if (s != null)
                {
                    string name = s.name.ToUpper();
                    spriteMap[name] = s;
                }
            }
        }
    }

    public Sprite fetch(GoalDescriptor goalDescriptor)
    {
        Sprite result = null;

        // Each listed element type maps to one key; TryGetValue leaves result null when the key is
        // missing, which sends the lookup to the fallback below.
        switch (goalDescriptor.elementType)
        {
            case ElementType.CACTUS_FLOWER:
                spriteMap.TryGetValue(CACTUS_FLOWER_GOAL_SPRITE, out result);
                break;
            case ElementType.SPIDER:
                spriteMap.TryGetValue(SPIDER_GOAL_SPRITE, out result);
                break;
            case ElementType.FRUIT_PLATE:
                spriteMap.TryGetValue(FRUIT_GOAL_SPRITE, out result);
                break;
            case ElementType.PAPER_LANTERN_LAMP:
                spriteMap.TryGetValue(PAPER_LANTERN, out result);
                break;
            case ElementType.BUTTERFLY:
                spriteMap.TryGetValue(BUTTERFLY, out result);
                break;
            case ElementType.STONE_ROCK:
                spriteMap.TryGetValue(STONE_ROCK, out result);
                break;
            case ElementType.FIREFLY:
                spriteMap.TryGetValue(FIREFLY, out result);
                break;
            case ElementType.SPREADING_GRASS:
                spriteMap.TryGetValue(SPREADING_GRASS, out result);
                break;
            case ElementType.CHEST:
                spriteMap.TryGetValue(CHEST_GOAL_SPRITE, out result);
                break;
            case ElementType.TORCH:
                spriteMap.TryGetValue(TORCH_GOAL_SPRITE, out result);
                break;
            case ElementType.BLOCKER_DJEMBE_DRUM:
                spriteMap.TryGetValue(DJEMBE_DRUM_GOAL_SPRITE, out result);
                break;
            case ElementType.COLOR_CHANGING:
                spriteMap.TryGetValue(COLOR_CHANGING_GOAL_SPRITE, out result);
                break;
            // Other types have no goal-specific sprite and go straight to the fallback.
            default:
                break;
        }

        // The fallback needs elementSpriteProvider to have been injected by this point.
        if (result == null)
        {
            result = elementSpriteProvider.fetch(goalDescriptor);
        }

        return result;
    }
}
