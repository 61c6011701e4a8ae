/*
 * Loads one level's JSON asset from Resources, turns it into a LevelConfigData and fills the goal
 * objective from it. Load picks the asset and deserializes it into LevelRawData. read then copies
 * the scalar fields and resolves the string goal and drop-down types to element types through two
 * regex tables built in the constructor. InitObjective pushes the resolved goals into Objective.
 * After a failed Load, Data is reset to its default while levelLayout and Objective keep their
 * earlier contents.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine;

public sealed class LevelConfig
{
	/// <summary>
	/// Load resets this to default(LevelConfigData) before read fills it, so any field read does
	/// not set (for example elementColors when colorsEnum is empty) keeps its default value.
	/// </summary>
	private LevelConfigData data;
    /// <summary>
    /// Used by Matches to resolve a drop-down type string. Patterns are word-bounded and
    /// case-insensitive, so "element_bee" matches BEE but "ELEMENT_BEE_2" does not, because
    /// underscore counts as a word character.
    /// </summary>
    private readonly IDictionary<ElementType, Regex> SpawnableElementTypeMap;

    /// <summary>
    /// Raw layout string copied from the asset in Load; unlike data, it is not cleared when Load
    /// finds no asset.
    /// </summary>
    public string levelLayout = string.Empty;

    public LevelConfig()
    {
        this.Objective = new LevelObjectiveBasket();
       
        // Keys are element types that can drop in; values are asset names that
        // CreateKeyRegexPairMap wraps into patterns.
        var elementTypeToAssetMap = new Dictionary<ElementType, string>
        {
            {ElementType.BEE, "ELEMENT_BEE" },
            {ElementType.SINKER_TURTLE, "ELEMENT_TURTLE" },
			{ElementType.CHARGING_CRYSTAL, "ELEMENT_CHARGING_CRYSTAL" },
			{ElementType.COLOR_CHANGING, "ELEMENT_CHANGING_COLOR" },
			{ElementType.SURPRISE_BOX, "ELEMENT_SURPRISE_BOX" },
            {ElementType.EGG, "ELEMENT_NEST_EGG" },
            {ElementType.KAKAPO_FEATHER, "ELEMENT_KAKAPO_FEATHER" },
			{ElementType.CACTUS_FLOWER, "ELEMENT_CACTUS_FLOWER" },
            {ElementType.PAPER_LANTERN_LAMP, "ELEMENT_PAPER_LANTERN_LAMP"},
            {ElementType.BUTTERFLY, "ELEMENT_BUTTERFLY"},
            {ElementType.FIREFLY_JAR, "ELEMENT_FIREFLY_JAR"}
        };

        this.SpawnableElementTypeMap = this.CreateKeyRegexPairMap(elementTypeToAssetMap);    

		//				Goal Type													Element Type
		MapGoalToElement("ELEMENT_01",					ElementType.SIMPLE, ElementColor.RED);
		// Each goal string becomes a case-insensitive, unanchored pattern, so any goal type
		// containing it as a substring matches. AddGoalToList takes the first entry found while
		// enumerating the map. A colour is passed only for the six SIMPLE goals.
		MapGoalToElement("ELEMENT_02",					ElementType.SIMPLE, ElementColor.BLUE);
		MapGoalToElement("ELEMENT_03",					ElementType.SIMPLE, ElementColor.ORANGE);
		MapGoalToElement("ELEMENT_04",					ElementType.SIMPLE, ElementColor.PURPLE);
		MapGoalToElement("ELEMENT_05",					ElementType.SIMPLE, ElementColor.GREEN);
		MapGoalToElement("ELEMENT_06",					ElementType.SIMPLE, ElementColor.YELLOW);
		MapGoalToElement("ELEMENT_COCOS",				ElementType.BLOCKER_COCOS);
        MapGoalToElement("ELEMENT_JELLY",               ElementType.JELLY);
		MapGoalToElement("ELEMENT_TURTLE",				ElementType.SINKER_TURTLE);
		MapGoalToElement("ELEMENT_CHARGING_FLOWER",		ElementType.BLOCKER_CHARGING_FLOWER);
		MapGoalToElement("ELEMENT_HONEY",				ElementType.BEE_HONEY);
		MapGoalToElement("ELEMENT_COLOR_FLOWER",		ElementType.COLOR_FLOWER);
		MapGoalToElement("ELEMENT_PEARL",				ElementType.CLAM_PEARL);			
		MapGoalToElement("ELEMENT_DJEMBE_DRUM",			ElementType.BLOCKER_DJEMBE_DRUM);
		MapGoalToElement("ELEMENT_CHANGING_COLOR",		ElementType.COLOR_CHANGING);
		// The nest goal is the only entry given a charge, ElementEggNest.MAX_CHARGE; every other
		// entry keeps 0.
		MapGoalToElement("ELEMENT_NEST",				ElementType.EGG_NEST, ElementColor.NONE, ElementEggNest.MAX_CHARGE);
		MapGoalToElement("ELEMENT_CHEST_GEM",			ElementType.CHEST);
        MapGoalToElement("ELEMENT_KAKAPO",              ElementType.KAKAPO);
        MapGoalToElement("ELEMENT_TORCH",               ElementType.TORCH);
        MapGoalToElement("ELEMENT_CALENDAR",            ElementType.CALENDAR);
        MapGoalToElement("ELEMENT_CACTUS_FLOWER",       ElementType.CACTUS_FLOWER);
        MapGoalToElement("ELEMENT_SPIDER",              ElementType.SPIDER);
        MapGoalToElement("ELEMENT_SPREADING_JELLY",     ElementType.SPREADING_GRASS);
        MapGoalToElement("ELEMENT_FRUIT_PLATE",         ElementType.FRUIT_PLATE);
        MapGoalToElement("ELEMENT_STONE_ROCK",          ElementType.STONE_ROCK);
        MapGoalToElement("ELEMENT_PAPER_LANTERN_LAMP",  ElementType.PAPER_LANTERN_LAMP);
        MapGoalToElement("ELEMENT_BUTTERFLY",           ElementType.BUTTERFLY);
        MapGoalToElement("ELEMENT_FIREFLY",             ElementType.FIREFLY);
    }

    public LevelConfigData Data
    {
		get { return this.data; }
	}

    /// <summary>
    /// Set once in the constructor to a LevelObjectiveBasket; InitObjective clears and refills it
    /// on each successful Load.
    /// </summary>
    public LevelObjectiveInterface Objective { get; private set; }

    /// <summary>
    /// Wraps each value in \b...\b and compiles it case-insensitively. Keys are copied unchanged,
    /// so the result has one entry per input pair.
    /// </summary>
    private IDictionary<T, Regex> CreateKeyRegexPairMap<T>(IDictionary<T, string> dictionary)
    {
        var map = new Dictionary<T, Regex>();

        foreach (var pair in dictionary)
        {
            var pattern = "\\b" + pair.Value + "\\b";
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);

            map.Add(pair.Key, regex);     
        }

        return map;
    }
    
    
    /// <summary>
    /// Keys are Regex instances, which compare by reference, so this map cannot be looked up by
    /// goal string; it is only enumerated in AddGoalToList.
    /// </summary>
    public readonly Dictionary<Regex, GoalDescriptor> GoalTypeToElemetTypeMap = new Dictionary<Regex, GoalDescriptor>();
    

    /// <summary>
    /// Each call adds a new entry. Repeating a goal string would add a second entry rather than
    /// throw, because every new Regex is a distinct key. The colour is stored as its int value in
    /// GoalDescriptor.
    /// </summary>
    private void MapGoalToElement(
        string goalType,                      
        ElementType elementType,
        ElementColor elementColor = ElementColor.NONE,
        int charge = 0
    ) {
        var regex = new Regex(goalType, RegexOptions.IgnoreCase);
        GoalTypeToElemetTypeMap.Add(regex, new GoalDescriptor(elementType, (int) elementColor, charge));          
    }


    /// <summary>
    /// Resources.Load returns null when no TextAsset exists at the path, and Load relies on that
    /// null to fall back to the plain level name.
    /// </summary>
    private TextAsset Open(string assetPath)
    {
        return Resources.Load<TextAsset>(assetPath);
    }
    
    /// <summary>
    /// Example: if expectedLevelNumber.ToString() gives "12" and the postfix is "_hard", this tries
    /// "Data/Levels/12_hard" first, then "Data/Levels/12". It returns false only when neither asset
    /// exists.
    /// </summary>
    public bool Load(LevelNumber expectedLevelNumber, string levelNumberPostfix = "")
    {
        bool found = false;
        // Reset before any lookup, so a failed Load leaves Data at its default rather than holding
        // the previous level.
        this.data = default(LevelConfigData);

        string levelName = expectedLevelNumber.ToString();

        TextAsset textAsset = null;

        string assetPath = string.Empty;

        if (!String.IsNullOrEmpty(levelNumberPostfix))
        {
            string levelNamePostfix = levelName + levelNumberPostfix;
            assetPath = Path.Combine("Data/Levels", levelNamePostfix); 
            textAsset = this.Open(assetPath);
        }

        // Reached with a null asset either when no postfix was given or when the postfixed asset
        // is missing.
        if(textAsset == null)
        {
            assetPath = Path.Combine("Data/Levels", levelName);
            textAsset = this.Open(assetPath);

        }
       
        if (textAsset != null)
        {
            // JsonUtility throws on invalid JSON text, and the exception is not caught here.
            var data = JsonUtility.FromJson<LevelRawData>(textAsset.text.ToString());
            this.read(data);
            this.levelLayout = data.layout;

            // Must follow read, since it walks data.goals.
            InitObjective();
            found = true;
        }

        return found;
    }

    public static int getLayoutCellIndex(CellRC cellRC, int rowCount, int columnCount)
    {
        return LevelConfig.getLayoutCellIndex(cellRC.row, cellRC.column, rowCount, columnCount);
    }

    /// <summary>
    /// Flips the row so that row 0 maps to the last line of the layout. Example: rowCount 9,
    /// columnCount 9, row 0, column 2 gives y = 8 and index 8*9+2 = 74.
    /// </summary>
    public static int getLayoutCellIndex(int row, int column, int rowCount, int columnCount)
    {
        int y = rowCount - 1 - row;
        int x = column;
        return y * columnCount + x;
    }

    /// <summary>
    /// Copies the header fields, then resolves goals, the drop-down mechanic, grid size, star
    /// thresholds and surprise-box probability; objectiveType is always BASKET here.
    /// </summary>
    private void read(LevelRawData levelDataRaw)
    {
        data.levelNumber = (LevelNumber)levelDataRaw.level;
        data.zone = levelDataRaw.island.ToString();
        data.difficulty = levelDataRaw.difficulty;
        data.moves = levelDataRaw.moves;
        data.reward = levelDataRaw.reward;

        // Skips parsing when colorsEnum is null or empty, which leaves elementColors at its
        // default.
        if (levelDataRaw.colorsEnum != null && levelDataRaw.colorsEnum != string.Empty)
        {
            data.elementColors = getColorsEnum(levelDataRaw.colorsEnum);
        }

        this.data.objectiveType = ObjectiveType.BASKET;        
        this.fetchObjectiveSettings(levelDataRaw, ref this.data);

        this.data.goals = this.getGoalObjectives(levelDataRaw);

        this.data.spawnableMechanic = this.getSpawnableMechanicData(levelDataRaw);
        
        data.RowCount = levelDataRaw.gridRow;
        data.ColumnCount = levelDataRaw.gridColumn;

        this.data.starScores = this.getStarScores(levelDataRaw);
        this.data.surpriseBoxMechanic = this.getSurpriseBoxMechanicData(levelDataRaw);
    }

    /// <summary>
    /// Example: "0,2,4" gives [0,2,4]. Int32.Parse tolerates spaces around each number, but it
    /// throws on an empty piece (such as one left by a trailing comma) or on non-numeric text.
    /// </summary>
    private int[] getColorsEnum(string strColorsEnum)
    {
        var strs = strColorsEnum.Split(",".ToCharArray());
        int[] colorsEnum = new int[strs.Length];
        for(int i = 0; i < strs.Length; i++)
        {
            colorsEnum[i] = Int32.Parse(strs[i]);
        }

        return colorsEnum;
    }

    private LevelConfigData.SurpriseBoxMechanic getSurpriseBoxMechanicData(LevelRawData levelDataRaw)
    {
        return new LevelConfigData.SurpriseBoxMechanic
        {
            boosterProbability = this.castProbability(levelDataRaw.surpriseBoosterProbability)
        };
    }

    private void fetchObjectiveSettings(LevelRawData levelDataRaw, ref LevelConfigData data)
    {
      
    }

    /// <summary>
    /// Checks the four fixed goal slots in order. A slot whose type matches no pattern is dropped,
    /// so the array holds 0 to 4 goals in slot order.
    /// </summary>
    private GoalStruct[] getGoalObjectives(LevelRawData levelDataRaw)
    {
        var goalsList = new List<GoalStruct>();

        AddGoalToList(levelDataRaw.goalType1, levelDataRaw.goalAmount1, goalsList);
        AddGoalToList(levelDataRaw.goalType2, levelDataRaw.goalAmount2, goalsList);
        AddGoalToList(levelDataRaw.goalType3, levelDataRaw.goalAmount3, goalsList);
        AddGoalToList(levelDataRaw.goalType4, levelDataRaw.goalAmount4, goalsList);
      
        return goalsList.ToArray();
    }

    /// <summary>
    /// Adds at most one goal, paired with the amount exactly as given; a null list adds nothing.
    /// </summary>
    private void AddGoalToList(string goalType, int amaunt, List<GoalStruct> goalsList)
    {
        if (goalsList != null)
        {
            foreach (KeyValuePair<Regex, GoalDescriptor> dictPair in GoalTypeToElemetTypeMap)
            {
                var regex = dictPair.Key;
                if (regex != null)
                {
                    var match = regex.Match(goalType);
                    if (match.Success)
                    {
                        var descriptor = dictPair.Value;
                        var goal = new GoalStruct(amaunt, descriptor);
                        goalsList.Add(goal);
                        // Stops at the first match, so one slot never yields more than one goal.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the key of the first pattern found matching input while enumerating the map, or
    /// default(T) when none matches.
    /// </summary>
    private T Matches<T>(string input, IDictionary<T, Regex> map)
    {
        var match = default(T);

        foreach (var pair in map)
        {
            var regex = pair.Value;
            if (regex != null)
            {
                var m = regex.Match(input);
                if (m.Success)
                {
                    match = pair.Key;
                    break;
                }
            }
        }

        return match;
    }
    
    /// <summary>
    /// Only the first drop-down entry is used. With no entries, elementType stays NONE and the
    /// other fields keep their defaults.
    /// </summary>
    private LevelConfigData.SpawnableMechanic getSpawnableMechanicData(LevelRawData levelDataRaw)
    {
        var spawnable = default(LevelConfigData.SpawnableMechanic);
        spawnable.elementType = ElementType.NONE;

        if(levelDataRaw.dropDowns.Length > 0)
        {
            var dropDown = levelDataRaw.dropDowns[0];

            // A type that matches no pattern yields default(ElementType) from Matches.
            spawnable.elementType = this.Matches(dropDown.type, SpawnableElementTypeMap);
            spawnable.concurrentLimit = dropDown.concurrents;
            spawnable.probability = this.castProbability(dropDown.probability);
            spawnable.exceptColumns = this.getExceptColumns(dropDown.exceptColumns);            
        }

        return spawnable;
    }

    /// <summary>
    /// Takes each run of digits as a 1-based column and returns it 0-based. Example: "1, 3;5" gives
    /// [0,2,4]. "0" is dropped by the v &gt; 0 check, and a run too large for int fails TryParse
    /// and is skipped.
    /// </summary>
    private int[] getExceptColumns(string exceptColumnsRaw)
    {
        var exceptColumns = new List<int>();

        var matches = Regex.Matches(exceptColumnsRaw, @"\d+");

        foreach (Match m in matches)
        {
            var v = 0;
            if (int.TryParse(m.Value, out v))
            {
                if (v > 0)
                {
                    exceptColumns.Add(v - 1);
                }
            }            
        }

        return exceptColumns.ToArray();
    }

    /// <summary>
    /// Clamps to 0..100, then scales: 35 gives 0.35, 150 gives 1.0 and -5 gives 0.
    /// </summary>
    private float castProbability(int percentage)
    {
        var clampedPercentage = Math.Max(0, Math.Min(percentage, 100));
        return (float)clampedPercentage / 100;
    }

    /// <summary>
    /// Thresholds in star order, with index 0 for the first star.
    /// </summary>
    private int[] getStarScores(LevelRawData levelRawData)
    {
        return new int[] { levelRawData.firstStar, levelRawData.secondStar, levelRawData.thirdStar };
    }

    /// <summary>
    /// Clears first, so goals from a previously loaded level do not remain.
    /// </summary>
    private void InitObjective()
    {
        this.Objective.clear();

        foreach(var goal in data.goals)
        {
            this.Objective.setGoal(goal.descriptor, goal.amount);
        }
    }
}


/// <summary>
/// One goal: the element descriptor from the goal table plus the amount from the level file. The
/// constructor takes the amount first.
/// </summary>
public struct GoalStruct
{
    public GoalDescriptor descriptor;
    public int amount;

    public GoalStruct(int elementAmount, GoalDescriptor goalDescriptor)
    {
        this.descriptor = goalDescriptor;
        this.amount = elementAmount;
    }
}
