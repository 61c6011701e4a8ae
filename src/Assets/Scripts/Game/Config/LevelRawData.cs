/*
 * Field names match the keys of a level JSON asset, which JsonUtility.FromJson fills in
 * LevelConfig.Load. DropDown is marked Serializable so that JsonUtility can fill the dropDowns
 * array.
 */
using System;

[Serializable]
public class DropDown
{ 
	public String type;
	public int concurrents;
	public int probability;
	/// <summary>
	/// Free text; LevelConfig reads each run of digits as a 1-based column.
	/// </summary>
	public String exceptColumns;
}

public class LevelRawData
{
	public int level;
	public int island;
	public int difficulty;
	public int moves;

	public String colorsEnum;

	public String objectiveType;

	public int pirateTurnFreq;
	public int pirateTurnCages;

	public String	goalType1;
	public int		goalAmount1;
	public String	goalType2;
	public int		goalAmount2;
	public String	goalType3;
	public int		goalAmount3;
	public String	goalType4;
	public int		goalAmount4;

	public int reward;

	public int firstStar;
	public int secondStar;
	public int thirdStar;

	public DropDown[] dropDowns;
	public int gridColumn;
	public int gridRow;

	public int surpriseBoosterProbability;

	public string layout = null;
}
