/// <summary>
/// Plain data for one level's setup: board size, moves, reward, element colours, goals and star
/// scores, with the settings for spawned elements and surprise boxes nested as structs.
/// </summary>
public struct LevelConfigData
{
	public struct SpawnableMechanic
	{
		public ElementType elementType;
		public int concurrentLimit;
		public float probability;
		public int[] exceptColumns;
	}

	public struct SurpriseBoxMechanic
	{
		public float boosterProbability;
	}

	public LevelNumber levelNumber;
	public string zone;
	public int difficulty;
	public int moves;
	public int reward;
	public int[] elementColors;
	public ObjectiveType objectiveType;
	public GoalStruct[] goals;
	public SpawnableMechanic spawnableMechanic;
	public SurpriseBoxMechanic surpriseBoxMechanic;
	public int RowCount;
	public int ColumnCount;
	public int[] starScores;
}
