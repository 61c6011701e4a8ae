/*
 * Keeps the player's saved progress in PlayerPrefs: lives with a regeneration clock, currencies,
 * rooms, booster counts, per-level scores and stars, tutorial and reward flags, and an A/B group.
 * The constructor loads saved state without touching injected subjects, and OnPostConstruct
 * attaches to the life timer once injection is done. Lives regenerate one per 1800 seconds up to
 * 5. RefreshLife, IncreaseLife and AddLife carry leftover seconds into LifeIncreased and pass the
 * result to PlayerLifeTimer.Tick. Booster counts live in boosterAssets and are saved on each set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
public class Player : ObserverInterface
{

	[Inject]
	public PlayerLife playerLife { get; set; }

	[Inject]
	public PlayerLifeTimer playerLifeTimer { get; set; }
	[Inject]
	public PlayerGems playerGems { get; set; }
	[Inject]
	public PlayerBoosterAsset playerBoosterAsset { get; set; }
	[Inject]
	public StatsManager statsManager { get; set; }

	/// <summary>
	/// RefreshLife writes this directly so regenerated lives can be summed past 5 before the clamp.
	/// </summary>
	private int _life;
	private DateTime _lifeIncreased;

	public Player()
	{
		// tickTimer is false because injected properties such as playerLifeTimer are only set
		// after the constructor returns.
		RefreshLife(false);

		if (PlayerPrefs.HasKey("LastDailyBonusTime"))
		{
			// Loaded into the non-saving property so the value is not written straight back.
			lastDailyBonusTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LastDailyBonusTime")));
		}

		LastPlayedLevelNumber = (LevelNumber)PlayerPrefs.GetInt("LastPlayedLevelNumber", 1);
		LevelNumber = LastPlayedLevelNumber;
		SuccessfullyBeatLastLevel = false;

		Moves = 0;

		// Every booster method reads boosterAssets, so it must be filled before any of them runs.
		InitBoosterAssets();
		boosters = new HashSet<BoosterType>();
		scoreList = CreateLevelScoreList();
		starsList = CreateLevelStarsList();
		levelDifficulties = new Dictionary<LevelNumber, int>();
	}

	[PostConstruct]
	public void OnPostConstruct()
	{
		playerLifeTimer.Attach(this);
	}

	public void RefreshLife(bool tickTimer = true)
	{
		// With no saved clock the player is treated as new and gets the full 5 lives.
		if (PlayerPrefs.HasKey(PLAYER_PREFS_LIFE_INCREASED))
		{
			this._life = PlayerPrefs.GetInt(Player.PLAYER_PREFS_LIFE);
			this._lifeIncreased = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(PLAYER_PREFS_LIFE_INCREASED)));

			if (this._life < 5)
			{
				TimeSpan sinceLife = DateTime.Now - this._lifeIncreased;
				double dif = sinceLife.TotalSeconds;
				// Each full 1800 seconds since the clock earns a life. With life 2 and 4000
				// seconds elapsed, 2 lives are added with 400 seconds left over, so Lives becomes
				// 4 and the clock is set 400 seconds before now. With 10000 seconds, 5 are added
				// and the clamp leaves 5 with the clock untouched.
				int addedlife = ((int)dif) / 1800;
				double additionalSecond = dif - addedlife * 1800;
				if (additionalSecond < 0) additionalSecond = 0;

				this._life += addedlife; 
				this.Lives = Mathf.Min(this._life, 5);

				if (this.Lives < 5)
				{
					// Setting the clock to now first makes the next line count the leftover
					// seconds back from now rather than from the old clock. Both assignments are
					// saved.
					LifeIncreased = DateTime.Now;
					this.LifeIncreased = this._lifeIncreased.AddSeconds(-additionalSecond);
				}
			}
		}
		else
		{
			this.Lives = 5; // Başlangıçta o kadar.
		}

		if (tickTimer)
		{
			// Hands the current lives and clock to the timer, which marks itself started and
			// notifies its observers.
			playerLifeTimer.Tick(this.Lives, this.LifeIncreased);
		}

	}

	#region ObserverInterface implementation    

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == playerLifeTimer)
		{
			if (playerLifeTimer.GetState() == PlayerLifeTimer.State.COMPLETE)
			{
			}
		}
	}

	#endregion

	public void IncreaseLife()
	{
		int addedlife = 1;
		double additionalSecond = 0;

		// While one more life would stay below 5, the added count is recomputed from whole
		// 1800-second periods instead of a flat 1, and the remainder carries into the clock. For
		// example, Lives 2 and 4000 seconds since the clock adds 2 lives and keeps 400 seconds. At
		// 4 or more lives exactly one life is added with no leftover.
		if (this.Lives + addedlife < 5)
		{
			TimeSpan sinceLife = DateTime.Now - this._lifeIncreased;
			double dif = sinceLife.TotalSeconds;
			int maxAvailAdded = 0;

			maxAvailAdded = ((int)dif) / 1800;
			additionalSecond = dif - maxAvailAdded * 1800;
			if (additionalSecond < 0) additionalSecond = 0;

			addedlife = maxAvailAdded;
		}

		this.AddLife(addedlife, additionalSecond);
	}

	public void DecreaseLife()
	{
		if (this.Lives > 0)
			this.Lives -= 1;

		// Dropping from a full 5 to 4 starts the regeneration clock now. Lower counts keep the
		// clock already running.
		if (this.Lives == 4)
			LifeIncreased = DateTime.Now;

		playerLifeTimer.Tick(this.Lives, this.LifeIncreased);
	}

	public void AddLife(int lifeAmount, double additionalSecond)
	{
		// Clamped at 5, so 4 lives plus 3 gives 5 and the clock is not reset.
		this.Lives += lifeAmount;

		if (this.Lives > 5)
		{
			this.Lives = 5;
		}

		playerLife.SetCount(this.Lives);

		if (this.Lives < 5)
		{
			// Same two-step reset as in RefreshLife: the clock ends additionalSecond seconds
			// before now.
			LifeIncreased = DateTime.Now;
			this.LifeIncreased = this._lifeIncreased.AddSeconds(-additionalSecond);
		}

		playerLifeTimer.Tick(this.Lives, this.LifeIncreased);
	}

	const string PLAYER_UNLOCKED_ROOM = "MaxUnlockedRoom";
	private const string PLAYER_PREFS_LEVEL_SCORE_LIST = "PlayerScoreList";
	private const char PLAYER_PREFS_LEVEL_SCORE_LIST_SEPARATOR = ',';
	private const string PLAYER_PREFS_LEVEL_STARS_LIST = "PlayerStarsList";
	private const char PLAYER_PREFS_LEVEL_STARS_LIST_SEPARATOR = ',';
	const string PLAYER_PREFS_ROOM = "PlayerRoom";
	const string PLAYER_PREFS_LIFE = "Life";
	const string PLAYER_PREFS_LIFE_INCREASED = "LifeLastIncreasedTime";

	#region Public methods

	public int Lives
	{
		get
		{
			return this._life;
		}
		set
		{
			this._life = value;
			PlayerPrefs.SetInt(PLAYER_PREFS_LIFE, value);
		}
	}

	/// <summary>
	/// Lives increased.
	/// </summary>
	public DateTime LifeIncreased
	{
		get
		{
			return _lifeIncreased;
		}
		// Saved as the text of DateTime.ToBinary, which RefreshLife reads back with FromBinary.
		set
		{
			_lifeIncreased = value;
			PlayerPrefs.SetString(PLAYER_PREFS_LIFE_INCREASED, value.ToBinary().ToString());
		}
	}

	/// <summary>
	/// Setting this one changes memory only. LastDailyBonusTime also saves to PlayerPrefs.
	/// </summary>
	public DateTime lastDailyBonusTime { get; set; }

	public DateTime LastDailyBonusTime
	{
		get
		{
			return lastDailyBonusTime;
		}

		set
		{
			lastDailyBonusTime = value;
			PlayerPrefs.SetString("LastDailyBonusTime", value.ToBinary().ToString());
		}
	}

	public bool HasDailyBonusChance
	{
		get
		{
			if (PlayerPrefs.HasKey("LastDailyBonusTime"))
			{
					
				// With no saved time a bonus is always available. Otherwise 64800 seconds must
				// have passed since the last one.
				double elapsedSeconds = (DateTime.Now - LastDailyBonusTime).TotalSeconds;
	
				// 18 SAAT
				if (elapsedSeconds < 64800)
				{
					return false;
				}
			}
				
			return true;
		}
	}


	public void RateUsShowed()
	{
		PlayerPrefs.SetInt("HasRateUSShowed", 1);
	}

	public bool HasRateUsShowed
	{
		get
		{
			if (PlayerPrefs.HasKey("HasRateUSShowed"))
			{
				return true;
			}

			return false;
		}
	}

	public DateTime LastCoinPotTime
	{
		get
		{
			if (PlayerPrefs.HasKey("FreeCoinLastAcquisitionTime"))
			{
				long binaryTime = System.Convert.ToInt64(PlayerPrefs.GetString("FreeCoinLastAcquisitionTime"));
				return DateTime.FromBinary(binaryTime);
			}
			else
			{
				// Without a saved time, a fixed past default is saved and returned.
				DateTime defaultTime = new DateTime(2018, 1, 1);
				PlayerPrefs.SetString("FreeCoinLastAcquisitionTime", defaultTime.ToBinary().ToString());
				return defaultTime;
			}
		}

		set
		{
			PlayerPrefs.SetString("FreeCoinLastAcquisitionTime", value.ToBinary().ToString());
		}
	}
	public int Gems
	{
		get
		{
			// Defaults to 35 when nothing is saved. The setter also pushes the new amount to
			// playerGems observers.
			return PlayerPrefs.GetInt("Gem", 35);
		}

		set
		{
			PlayerPrefs.SetInt("Gem", value);

			playerGems.SetAmount(value);
		}
	}

	public int Coins
	{
		get
		{
			// Defaults to 1000. Setting it saves without notifying anyone.
			return PlayerPrefs.GetInt("CoinAmount", 1000);
		}
		set
		{
			PlayerPrefs.SetInt("CoinAmount", value);
		}
	}

	public int CurrentRoomNumber
	{
		get
		{
			return PlayerPrefs.GetInt(PLAYER_PREFS_ROOM, 1);
		}
		set
		{
			PlayerPrefs.SetInt(PLAYER_PREFS_ROOM, value);
		}
	}

	public void SaveMaxUnlockedRoom(int newMax)
	{
		var maxUnlockedRoom = MaxUnlockedRoom;
		// Only raises the stored maximum, so a stored 4 and newMax 3 keeps 4.
		if (maxUnlockedRoom < newMax)
		{
			MaxUnlockedRoom = newMax;
		}

	}

	public int GetMaxUnlockedRoom()
	{

		return MaxUnlockedRoom;

	}

	private int MaxUnlockedRoom
	{
		get
		{
			return PlayerPrefs.GetInt(PLAYER_UNLOCKED_ROOM, 1);
		}
		set
		{

			PlayerPrefs.SetInt(PLAYER_UNLOCKED_ROOM, value);

		}
	}

	public LevelNumber LevelNumber { get; set; }

	public LevelNumber LastPlayedLevelNumber { get; private set; }

	public void SetLastPlayedLevelNumber(LevelNumber levelNumber)
	{
		LastPlayedLevelNumber = levelNumber;
		PlayerPrefs.SetInt("LastPlayedLevelNumber", (int)levelNumber);
	}

	public bool SuccessfullyBeatLastLevel { get; set; }

	public PlayerMoves Moves { get; set; }

	public PlayerMoves RemainingMoves { get; set; }
	public int turnAttemptCount { get; set; }

	public int extraMovesCount { get; set; }

	public int LastPlayedScore { get; set; }

	public int LastPlayedStars { get; set; }

	private List<int> CreateLevelScoreList()
	{
		List<int> list = new List<int>();
		string scoreListString = PlayerPrefs.GetString(PLAYER_PREFS_LEVEL_SCORE_LIST, string.Empty);
		if (scoreListString != string.Empty)
		{
			// Stored as comma-joined integers, one per level in order. int.Parse throws on any
			// entry that is not an integer.
			string[] items = scoreListString.Split(PLAYER_PREFS_LEVEL_SCORE_LIST_SEPARATOR);
			if (items != null && items.Length > 0)
			{
				int length = items.Length;
				for (int i = 0; i < length; i++)
				{
					list.Add(int.Parse(items[i]));
				}
			}
		}

		return list;
	}

	private List<int> CreateLevelStarsList()
	{
		List<int> list = new List<int>();
		string starsListString = PlayerPrefs.GetString(PLAYER_PREFS_LEVEL_STARS_LIST, string.Empty);
		if (starsListString != string.Empty)
		{
			string[] items = starsListString.Split(PLAYER_PREFS_LEVEL_STARS_LIST_SEPARATOR);
			if (items != null && items.Length > 0)
			{
				int length = items.Length;
				for (int i = 0; i < length; i++)
				{
					list.Add(int.Parse(items[i]));
				}
			}
		}

		return list;
	}

	#endregion

	#region Public Methods

	#region Booster Management

	public void AddToPreLevelBoosterList(BoosterType type)
	{
		// A HashSet, so adding the same booster twice keeps one entry.
		boosters.Add(type);
	}

	public void RemoveFromPreLevelBoosterList(BoosterType type)
	{
		boosters.Remove(type);
	}

	public HashSet<BoosterType> GetPreLevelBoosterList()
	{
		return boosters;
	}

	public void ResetBoosterAssets()
	{
		// Covers every enum value, NONE included, and saves each as 0.
		Array allValues = Enum.GetValues(typeof(BoosterType));

		foreach (BoosterType boosterType in allValues)
		{
			SetBoosterAsset(boosterType, 0);
		}

	}

	private void InitBoosterAssets()
	{
		if (boosterAssets == null)
		{
			boosterAssets = new Dictionary<BoosterType, int>();

			Array allValues = Enum.GetValues(typeof(BoosterType));

			foreach (BoosterType boosterType in allValues)
			{
				// With save false, each count is loaded from prefs under "Booster" plus the enum
				// name, defaulting to 0.
				UpdateBoosterAsset_PlayerPrefs(boosterType, false);
			}
		}
	}

	private void UpdateBoosterAsset_PlayerPrefs(BoosterType boosterType, bool save = true)
	{
		int amount = 0;
		string key = "Booster" + boosterType.ToString();

		if (save)
		{
			// The out value is used whatever the return, so a missing count saves as 0 and a zero
			// or negative one saves as it is.
			HasBoosterAsset(boosterType, out amount);
			PlayerPrefs.SetInt(key, amount);
		}
		else
		{
			amount = PlayerPrefs.GetInt(key, amount);
			boosterAssets[boosterType] = amount;
		}
	}

	public bool HasBoosterAsset(BoosterType boosterType, out int amount)
	{
		amount = 0;

		// TryGetValue fills amount even when the result is false, so callers get the stored count,
		// or 0 if absent.
		return boosterAssets.TryGetValue(boosterType, out amount) && amount > 0;
	}

	public void SetBoosterAsset(BoosterType boosterType, int amount)
	{
		boosterAssets[boosterType] = amount;

		UpdateBoosterAsset_PlayerPrefs(boosterType);
	}

	public void AddBoosterAsset(BoosterType boosterType, int additionalAmount)
	{
		int amount;

		HasBoosterAsset(boosterType, out amount);

		SetBoosterAsset(boosterType, amount + additionalAmount);
	}

	public void RefreshBoosterAssets()
	{
		foreach (var asset in this.boosterAssets)
		{
			// Sends one notification per booster type, since the subject holds one type and amount
			// at a time.
			playerBoosterAsset.SetAmount(asset.Value, asset.Key);
		}
	}

	public void IncreaseBoosterAsset(BoosterType boosterType, int delta = 1)
	{
		int amount = 0;

		HasBoosterAsset(boosterType, out amount);
		amount += (delta);
		SetBoosterAsset(boosterType, amount);
		// Unlike Set, Add and Decrease, this also notifies PlayerBoosterAsset observers.
		playerBoosterAsset.SetAmount(amount, boosterType);
				
	}

	public void DecreaseBoosterAsset(BoosterType boosterType)
	{
		int amount;

		HasBoosterAsset(boosterType, out amount);

		SetBoosterAsset(boosterType, amount - 1);

		statsManager.logUseBooster((int)this.LevelNumber, boosterType);
	}

	#endregion

	#region Score and Stars

	public int GetScore(LevelNumber levelNumber)
	{
		// Levels are 1-based and read scoreList at level minus 1. A level past the list returns
		// -1.
		if ((int)levelNumber > this.scoreList.Count)
		{
			return -1;
		}
		return this.scoreList[(int)levelNumber - 1];
	}

	public void SetScore(LevelNumber levelNumber, int score)
	{
		if (levelNumber == (LevelNumber)(this.scoreList.Count + 1))
		{
			this.scoreList.Add(score);
		}
		else if ((int)levelNumber <= this.scoreList.Count)
		{
			this.scoreList[(int)levelNumber - 1] = score;
		}
		else if ((int)levelNumber > this.scoreList.Count)
		{
			// Skipped levels are padded with 100 before the new score, so with 2 saved scores,
			// setting level 5 gives [s1, s2, 100, 100, score]. After any branch the whole list is
			// saved again as a comma-joined string.
			while (this.scoreList.Count < (int)levelNumber - 1)
			{
				this.scoreList.Add(100);
			}
			this.scoreList.Add(score);
		}
		string scoreListString = string.Empty;
		for (int i = 0; i < this.scoreList.Count; i++)
		{
			if (i > 0)
			{
				scoreListString += PLAYER_PREFS_LEVEL_SCORE_LIST_SEPARATOR;
			}
			scoreListString += this.scoreList[i];
		}
		PlayerPrefs.SetString(PLAYER_PREFS_LEVEL_SCORE_LIST, scoreListString);
	}

	public int GetStars(LevelNumber levelNumber)
	{
		if ((int)levelNumber > this.starsList.Count)
		{
			return -1;
		}
		return this.starsList[(int)levelNumber - 1];
	}

	public void SetStars(LevelNumber levelNumber, int stars)
	{
		if (levelNumber == (LevelNumber)(this.starsList.Count + 1))
		{
			this.starsList.Add(stars);
		}
		else if ((int)levelNumber <= this.starsList.Count)
		{
			this.starsList[(int)levelNumber - 1] = stars;
		}
		else if ((int)levelNumber > this.starsList.Count)
		{
			// Works like SetScore, but skipped levels are padded with 1 star.
			while (this.starsList.Count < (int)levelNumber - 1)
			{
				this.starsList.Add(1);
			}
			this.starsList.Add(stars);
		}
		string starsListString = string.Empty;
		for (int i = 0; i < this.starsList.Count; i++)
		{
			if (i > 0)
			{
				starsListString += PLAYER_PREFS_LEVEL_STARS_LIST_SEPARATOR;
			}
			starsListString += this.starsList[i];
		}
		PlayerPrefs.SetString(PLAYER_PREFS_LEVEL_STARS_LIST, starsListString);
	}

	public List<int> GetScoreList()
	{
		return this.scoreList;
	}

	public List<int> GetStarsList()
	{
		return starsList;
	}

	public Dictionary<LevelNumber, int> levelDifficulties;

	public void AddToDifficultyLevelList(LevelNumber levelNumber, int difficulty)
	{


		// Only the first difficulty recorded for a level is kept, and an unknown level reads as 0.
		if (!levelDifficulties.ContainsKey(levelNumber))
		{
			levelDifficulties.Add(levelNumber, difficulty);
		}
	}

	public int GetLevelDifficulty(LevelNumber levelNumber)
	{
		int difficulty = 0;

		if (levelDifficulties.ContainsKey(levelNumber))
		{
			difficulty = levelDifficulties[levelNumber];
		}
			
		return difficulty;
	}

	public bool IsLevelLocked(LevelNumber levelNumber)
	{

		// A level is open when it is at most one past the last scored level, so 3 saved scores
		// open levels 1 to 4.
		return (int)levelNumber > this.scoreList.Count + 1;
	}

	#endregion

	public bool IsTutorialViewed(LevelNumber levelNumber)
	{
		int viewed = PlayerPrefs.GetInt("TutorialViewed_" + levelNumber.ToString(), 0);
		return viewed == 1;
	}

	public void SetTutorialViewed(LevelNumber levelNumber)
	{
		PlayerPrefs.SetInt("TutorialViewed_" + levelNumber.ToString(), 1);
	}

	public bool RoomRewardIsClaimed(int roomNumber)
	{
		int claimed = PlayerPrefs.GetInt("RoomRewardClaimed_" + roomNumber.ToString(), 0);
		return claimed == 1;
	}

	public void SetRoomRewardClaimed(int roomNumber)
	{
		PlayerPrefs.SetInt("RoomRewardClaimed_" + roomNumber.ToString(), 1);
	}

	public void RemoveAllPlayerData()
	{
		// Deletes every PlayerPrefs key, not just this class's, but leaves this object's in-memory
		// lists and counts as they are.
		PlayerPrefs.DeleteAll();
	}

	public bool LevelRewardIsClaimed(LevelNumber levelNumber)
	{
		int claimed = PlayerPrefs.GetInt("LevelRewardClaimed_" + levelNumber.ToString(), 0);
		return claimed == 1;
	}

	public void SetLevelRewardClaimed(LevelNumber levelNumber)
	{
		PlayerPrefs.SetInt("LevelRewardClaimed_" + levelNumber.ToString(), 1);
	}


	#endregion

	#region AB Testing

	private string testGroup;

	public Dictionary<BoosterType, int> boosterAssets;

	public HashSet<BoosterType> boosters;

	public List<int> scoreList;

	public List<int> starsList;

	public string GetTestGroup()
	{
		// Cached after the first call. The group is read from prefs, or on first use picked as A
		// or B with equal odds and saved so later runs reuse it. Random.Range with ints excludes
		// the upper bound, so it returns 0 or 1.
		if (string.IsNullOrEmpty(this.testGroup))
		{
			if (PlayerPrefs.HasKey("ABTestGroup"))
			{
				this.testGroup = PlayerPrefs.GetString("ABTestGroup");
			}
			else
			{
				this.testGroup = "A";
				if (UnityEngine.Random.Range(0, 2) == 1)
				{
					this.testGroup = "B";
				}

				PlayerPrefs.SetString("ABTestGroup", this.testGroup);
			}


		}
		return this.testGroup;
	}

	#endregion
}
