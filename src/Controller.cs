/*
 * Keeps the game's saved progress and the current session's choices in one static class. Saved
 * values (stats, upgrade prices, currency, kills, adventure stars and counters) are ints that
 * GetValue and SetValue read and write through KTPlayerPrefs, each under its own key string. Game
 * type, battle type and adventureNumber live only in static fields. Init runs a first-run setup
 * that gives strength, speed, stamina and the upgrade prices their starting values, so it must run
 * before those stats are used. Each upgrade raises a stat and doubles its price in one call, and
 * GetAdventuresData maps adventureNumber to a fixed mission description.
 */
using UnityEngine;

public static class Controller
{
	public static bool isProVersion;
	public static bool canPlayStartingAd;
	
	public static int adventureNumber;
	public static bool shouldSwitchToUpgrades;
	
	/// <summary>
	/// Guards Init so the platform flags, AdManager.Init and the first-run check happen at most
	/// once per process.
	/// </summary>
	private static bool isInitialized;
	
	private static Constants.GameType gameType;
	private static Constants.EnemyType battleType;
	
	/// <summary>
	/// Storage keys; changing any of these strings loses access to values saved under the old key.
	/// </summary>
	private static string strengthKey = "Sqwedas";
	private static string speedKey = "Spdddasdsadas";
	private static string staminaKey = "St;sadlwpadoasp";
	
	private static string firstRunKey = "Frjasdksajdaskjkj";
	
	private static string killsKey = "Kkalsdklasdkasl";
	
	private static string currencyKey = "Mlksdlasksalklk";
	private static string totalCurrencyKey = "Tkasldasjdasj";
	
	private static string strengthUpgradePriceKey = "Spdasl;dsalksadkl";
	private static string speedUpgradePriceKey = "St;dsalksadkl";
	private static string staminaUpgradePriceKey = "Sm;dsalksadkl";
	
	private static string rainKey = "Rkawldsak";
	private static string playerAttackKey = "PAalsdkasldjsa";
	private static string dayTimeKey = "dKTlwadjkasjaskjd";
	
	private static string levelKey = "Llaskdladaslj";
	
	private static string combinationKey = "CKsakdlaslx;;;;";
	
	private static string gamePlayCountKey = "GPKaldlwl;llk";
	
	private static string rewardVideoKey = "RVKlasdpqwell;;l;l";
	
	public static bool isAdmob = true;
	
	public static int battleEnemyCount = 3;
	public static int maxAdventures = 12;
	
	// Values
	private static int strengthIncreaseValue = 6;
	private static int speedIncreaseValue = 2;
	private static int staminaIncreaseValue = 100;
	
	/// <summary>
	/// Starting values and per-upgrade increments feed GetPoints; for example strength starts at 50
	/// and gains 6 per upgrade, so 50, 56 and 62 map to points 1, 2 and 3.
	/// </summary>
	private static int strengthStartingValue = 50;
	private static int speedStartingValue = 30;
	private static int staminaStartingValue = 400;
	
	/// <summary>
	/// Price stored when a stat's price is updated while it still holds zero; each later upgrade
	/// doubles it, giving 100, 200, 400, 800.
	/// </summary>
	private static int upgradesStartingPrice = 100;
	
	public static int GetGamePlayCount()
	{
		return GetValue(gamePlayCountKey);
	}
	
	public static void UpdateGamePlayCount()
	{
		SetValue(gamePlayCountKey, GetGamePlayCount()+1);
	}
	
	/// <summary>
	/// Toggles between 0 and 1: 0 becomes 1, and 1 becomes 2, which wraps back to 0.
	/// </summary>
	public static void UpdateCombinationValue()
	{
		int val = GetCombinationValue();
		val++;
		if(val > 1)
		{
			val = 0;
		}
		
		SetValue(combinationKey, val);
	}
	
	public static int GetCombinationValue()
	{
		return GetValue(combinationKey);
	}
	
	public static void SetGameType(Constants.GameType type)
	{
		gameType = type;
	}
	
	public static Constants.GameType GetGameType()
	{
		return gameType;
	}
	
	public static void SetBattleType(Constants.EnemyType type)
	{
		battleType = type;
	}
	
	public static Constants.EnemyType GetBattleType()
	{
		return battleType;
	}
	
	public static int GetDayTimeValue()
	{
		return GetValue(dayTimeKey);
	}
	
	/// <summary>
	/// Steps the stored value through 0, 1, 2, 3 and then wraps to 0; a stored value above 3 also
	/// resets to 0 on its next step.
	/// </summary>
	public static void SetDayTimeValue()
	{
		int val = GetDayTimeValue();
		
		val++;
		if(val > 3)
		{
			val = 0;
		}
		
		SetValue(dayTimeKey, val);
	}
	
	public static int GetPlayerAttackType()
	{
		return GetValue(playerAttackKey);
	}
	
	/// <summary>
	/// Flips the attack type: a stored 0 becomes 1, and any other stored value becomes 0.
	/// </summary>
	public static void SetPlayerAttackType()
	{
		int type = 0;
		
		if(GetValue(playerAttackKey) == 0)
		{
			type = 1;
		}
		
		SetValue(playerAttackKey, type);
	}
	
	public static int GetRainCount()
	{
		return GetValue(rainKey);
	}
	
	/// <summary>
	/// Adds one per call; EffectsHandler reads the count before calling this to decide whether rain
	/// appears.
	/// </summary>
	public static void SetRainCount()
	{
		SetValue(rainKey, GetValue(rainKey)+1);
	}
	
	public static int GetRewardVideoValue()
	{
		return GetValue(rewardVideoKey);
	}
	
	/// <summary>
	/// Advances the reward amount 0, 100, 200, 400, 600, 800, 1000 and then holds it at 1000,
	/// because the last branch only adds while the value is below 1000. Init calls this on first
	/// run, so play starts at 100.
	/// </summary>
	public static void UpdateRewardVideoValue()
	{
		int val = GetRewardVideoValue();
		
		if(val == 0)
		{
			val = 100;
		}
		else if(val == 100)
		{
			val = 200;
		}
		else if(val < 1000)
		{
			val += 200;
		}
		
		SetValue(rewardVideoKey, val);
	}

	public static int GetStrengthUpgradePrice()
	{
		return GetValue(strengthUpgradePriceKey);
	}
	
	public static int GetSpeedUpgradePrice()
	{
		return GetValue(speedUpgradePriceKey);
	}
	
	public static int GetStaminaUpgradePrice()
	{
		return GetValue(staminaUpgradePriceKey);
	}

	public static int GetStrengthPoints()
	{
		return GetPoints(GetStrength(), strengthIncreaseValue, strengthStartingValue);
	}

	public static int GetSpeedPoints()
	{
		return GetPoints(GetSpeed(), speedIncreaseValue, speedStartingValue);
	}
	
	public static int GetStaminaPoints()
	{
		return GetPoints(GetStamina(), staminaIncreaseValue, staminaStartingValue);
	}
	
	/// <summary>
	/// Raises the stored stat by its increment, then doubles its price. Currency is not touched
	/// here, so the caller must charge for the upgrade.
	/// </summary>
	public static void UpdateStrength()
	{
		SetStrength(strengthIncreaseValue+GetStrength());
		UpdateStrengthUpgradePrice();
	}

	public static void UpdateSpeed()
	{
		SetSpeed(speedIncreaseValue+GetSpeed());
		UpdateSpeedUpgradePrice();
	}
	
	public static void UpdateStamina()
	{
		SetStamina(staminaIncreaseValue+GetStamina());
		UpdateStaminaUpgradePrice();
	}
	
	public static void UpdateKills(int type, int units)
	{
		// The key joins the base string, its hash code, the type number and the type's hash code
		// (for an int, the number itself). Stored counts are found again only while the runtime
		// returns the same string hash between runs.
		string key = killsKey + killsKey.GetHashCode() + type + type.GetHashCode();
		SetValue(key, units + GetValue(key));
	}
	
	/// <summary>
	/// Each level's state uses one key: 0 means locked, -1 means unlocked with no stars yet, and a
	/// positive value is the stars earned. Storing 0 here makes any level other than 1 read as
	/// locked again.
	/// </summary>
	public static void SetAventureStars(int level, int stars)
	{
		string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
		SetValue(key, stars);
	}
	
	/// <summary>
	/// Writes -1 only when the level reads as locked, so stars already earned are kept.
	/// </summary>
	public static void UnlockAdventure(int level)
	{
		if(!IsAdventureUnlocked(level))
		{
			string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
			SetValue(key, -1);
		}
	}
	
	public static bool IsAdventureUnlocked(int level)
	{
		string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
		int value = GetValue(key);
		
		// Level 1 counts as unlocked even when nothing is stored for it.
		if(value != 0 || level == 1)
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Returns -1 for a level that is unlocked but has no stars and 0 for a locked one, so callers
	/// that add up stars need to skip negative values.
	/// </summary>
	public static int GetLevelStars(int level)
	{
		string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
		return GetValue(key);
	}
	
	/// <summary>
	/// Negative units spend currency; only positive amounts are added to the lifetime total, so
	/// this method never lowers that total.
	/// </summary>
	public static void UpdateCurrency(int units)
	{
		SetValue(currencyKey, units + GetCurrency());
		
		if(units > 0)
		{
			SetValue(totalCurrencyKey, units + GetTotalCurrency());
		}
	}
	
	/// <summary>
	/// Sums the kill counts for type numbers 1 to 9; kills stored under any other type number are
	/// left out.
	/// </summary>
	public static int GetTotalKills()
	{
		int kills = 0;
		for(int i=1;i<=9;i++)
		{
			kills += GetKills(i);
		}
		
		return kills;
	}
	
	public static int GetCurrency()
	{
		return GetValue(currencyKey);
	}
	
	public static int GetTotalCurrency()
	{
		return GetValue(totalCurrencyKey);
	}
	
	public static int GetKills(int type)
	{
		string key = killsKey + killsKey.GetHashCode() + type + type.GetHashCode();
		return GetValue(key);
	}

	/// <summary>
	/// Returns true only once: when the marker is null or empty, it writes the marker, so later
	/// calls find it set and return false.
	/// </summary>
	private static bool IsFirstRun()
	{
		string val= KTPlayerPrefs.GetString(firstRunKey);

		if(val == null || val.Equals(string.Empty))
		{
			KTPlayerPrefs.SetString(firstRunKey, "asdlsdkasdsa");
			return true;
		}

		return false;
	}
	
	private static void UpdateStrengthUpgradePrice()
	{
		DoubleAmount(strengthUpgradePriceKey, GetStrengthUpgradePrice());
	}
	
	private static void UpdateSpeedUpgradePrice()
	{
		DoubleAmount(speedUpgradePriceKey, GetSpeedUpgradePrice());
	}
	
	private static void UpdateStaminaUpgradePrice()
	{
		DoubleAmount(staminaUpgradePriceKey, GetStaminaUpgradePrice());
	}
	
	/// <summary>
	/// Integer division truncates. Strength 67 gives (67 - 50) / 6 + 1 = 3, and speed 70 gives (70
	/// - 30) / 2 + 1 = 21, which is capped to 10.
	/// </summary>
	private static int GetPoints(int currentValue, int increaseValue, int startingValue)
	{
		int val = (currentValue - startingValue) / increaseValue + 1;
		if(val > 10)
		{
			val = 10;
		}
		
		return val;
	}
	
	/// <summary>
	/// A stored price of zero means the price was never set, so it gets the starting price instead
	/// of being doubled.
	/// </summary>
	private static void DoubleAmount(string key, int val)
	{
		if(val == 0)
		{
			SetValue(key, upgradesStartingPrice);
		}
		else
		{
			SetValue(key, val*2);
		}
	}

    private static void SetStrength(int units)
	{
		SetValue(strengthKey, units);
	}

    private static void SetSpeed(int units)
	{
		SetValue(speedKey, units);
	}
	
	private static void SetStamina(int units)
	{
		SetValue(staminaKey, units);
	}
	
	private static void SetValue(string key, int val)
	{
		KTPlayerPrefs.SetInt(key, val);
	}
	
	private static int GetValue(string key)
	{
		return KTPlayerPrefs.GetInt(key);
	}

	#region Public methods

	public static void Init()
	{
		if(!isInitialized)
		{
			isInitialized = true;
			
			// Android and iPhone set the two ad flags in opposite ways; on any other platform both
			// keep their current values.
			if(Application.platform == RuntimePlatform.Android)
			{
				isProVersion = false;
				canPlayStartingAd = true;
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				isProVersion = true;
				canPlayStartingAd = false;
			}

			AdManager.Init();
			
			// First-run setup relies on the price keys still holding zero, so each Update...Price
			// call here sets the starting price of 100 instead of doubling.
			if(IsFirstRun())
			{
				UpdateRewardVideoValue();
				
				SetStrength(strengthStartingValue);
				SetSpeed(speedStartingValue);
				SetStamina(staminaStartingValue);
				
				UpdateSpeedUpgradePrice();
				UpdateStrengthUpgradePrice();
				UpdateStaminaUpgradePrice();
			}
		}
	}
	
	/// <summary>
	/// Game time is the stamina stat itself: 400 at first and 500 after one upgrade.
	/// </summary>
	public static int GetGameTime()
	{
		return GetStamina();
	}

	public static int GetStrength()
	{
		return GetValue(strengthKey);
	}
	
	public static int GetSpeed()
	{
		return GetValue(speedKey);
	}
	
	public static int GetStamina()
	{
		return GetValue(staminaKey);
	}
	
	/// <summary>
	/// Fills only one enemy type and count slot, and extraCount is always 0. Only case Four sets an
	/// extra, and cases Eleven and Twelve leave reward at 0. A number that matches no case returns
	/// an empty title and goal, a count of 0 and the enum's default type.
	/// </summary>
	public static Constants.AdventuresData GetAdventuresData()
	{
		string title = string.Empty;
			
		string goal = string.Empty;
		
		int[] enemyCount = new int[1];
		
		int reward = 0;
		
		int extraCount = 0;
		
		Constants.EnemyType[] type = new Constants.EnemyType[1]; // Maybe more than one
		Constants.ExtraType extra = Constants.ExtraType.kExtraNone;
		
		switch (adventureNumber)
		{
		case Constants.One:
			title = "Beach Babe Slam";
			
			goal = "Kill 2 Babes";
			
			enemyCount[0] = 2;
			
			reward = 200;
			
			type[0] = Constants.EnemyType.kEnemyBabe;
			
			break;
		case Constants.Two:
			title = "Owl Hunt";
			
			goal = "Kill 1 Owl";
			
			enemyCount[0] = 1;
			
			reward = 400;
			
			type[0] = Constants.EnemyType.kEnemyOwl;
			
			break;
		case Constants.Three:
			title = "Wolf Hunter";
			
			goal = "Kill 1 Wolf";
			
			enemyCount[0] = 1;
			
			reward = 400;
			
			type[0] = Constants.EnemyType.kEnemyWolf;
			
			break;
		case Constants.Four:
			title = "Find your Mate";
			
			goal = "Find a Snake";
			
			enemyCount[0] = 1;
			
			reward = 400;
			
			type[0] = Constants.EnemyType.kEnemySnake;
			
			extra = Constants.ExtraType.kExtraMate;
			
			break;
		case Constants.Five:
			title = "Raptor";
			
			goal = "Kill 1 Raptor";
			
			enemyCount[0] = 1;
			
			reward = 600;
			
			type[0] = Constants.EnemyType.kEnemyRaptor;
			
			break;
		case Constants.Six:
			title = "Eagle";
			
			goal = "Kill 1 Eagle";
			
			enemyCount[0] = 1;
			
			reward = 800;
			
			type[0] = Constants.EnemyType.kEnemyEagle;
			
			break;
		case Constants.Seven:
			title = "Road Workers";
			
			goal = "Kill 2 Road Workers";
			
			enemyCount[0] = 2;
			
			reward = 800;
			
			type[0] = Constants.EnemyType.kEnemyRoadWorker;
			
			break;
		case Constants.Eight:
			title = "Bear Hunter";
			
			goal = "Kill 2 Bears";
			
			enemyCount[0] = 2;
			
			reward = 800;
			
			type[0] = Constants.EnemyType.kEnemyBear;
			
			break;
		case Constants.Nine:
			title = "Owl Takedown";
			
			goal = "Kill 2 Owls";
			
			enemyCount[0] = 2;
			
			reward = 800;
			
			type[0] = Constants.EnemyType.kEnemyOwl;
			
			break;
		case Constants.Ten:
			title = "Eagle Takedown";
			
			goal = "Kill 2 Eagle";
			
			enemyCount[0] = 2;
			
			reward = 800;
			
			type[0] = Constants.EnemyType.kEnemyEagle;
			
			break;
		case Constants.Eleven:
			title = "Dominance";
			
			goal = "Kill 2 Bears";
			
			enemyCount[0] = 2;
			
			type[0] = Constants.EnemyType.kEnemyBear;
			
			break;
		case Constants.Twelve:
			title = "Total Dominance";
			
			goal = "Kill 2 Wolves";
			
			enemyCount[0] = 2;
			
			type[0] = Constants.EnemyType.kEnemyWolf;
			
			break;
		}
		
		return new Constants.AdventuresData(title, goal, enemyCount, reward, type, extra, extraCount);
	}
	
	#endregion // Public methods
}
