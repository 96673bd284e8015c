/*
 * Tests for the static Controller's saved game progress: stats, upgrade prices and points,
 * currency, kills by type, adventure unlocks and stars, and the counters and toggles it steps.
 * Launch runs the controller as a fresh or resumed game start against a test prefs file, so a test
 * can make changes, relaunch and check what survived. Most tests start with Launch(true), so they
 * begin from the seeded first-run values.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs tests of one collection one at a time, and SceneTests uses the same name, so no two
/// tests touch the static Controller or the shared prefs file at once.
/// </summary>
[Collection("Game")]
public class ControllerTests
{
	/// <summary>
	/// Starts Controller as a new launch of the game would, on the saved prefs or on none.
	/// </summary>
	internal static void Launch(bool fresh)
	{
		// Both fresh and resumed launches read and write this one file, which is how a later
		// Launch(false) sees what an earlier test step saved.
		PlayerPrefs.path = "test-prefs.txt";
		if(fresh)
		{
			File.Delete(PlayerPrefs.path);
		}

		// Clears the private static flag through reflection before calling Init, so each call
		// starts from an uninitialized controller rather than skipping setup.
		typeof(Controller).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Controller.Init();
	}

	[Fact]
	public void FirstRunSeedsAndLaterLaunchKeepsProgress()
	{
		Launch(true);
		// The first-run seed: strength 50, speed 30, stamina 400, every upgrade price 100 and a
		// reward video value of 100.
		Assert.Equal(new[] { 50, 30, 400, 100, 100, 100, 100 }, new[] { Controller.GetStrength(), Controller.GetSpeed(), Controller.GetStamina(), Controller.GetStrengthUpgradePrice(), Controller.GetSpeedUpgradePrice(), Controller.GetStaminaUpgradePrice(), Controller.GetRewardVideoValue() });
		Assert.False(Controller.isProVersion || Controller.canPlayStartingAd);
		// One strength upgrade gives 50 to 56 and a price of 100 to 200, and the relaunch shows
		// both were saved.
		Controller.UpdateStrength();
		Launch(false);
		Assert.Equal(56, Controller.GetStrength());
		Assert.Equal(200, Controller.GetStrengthUpgradePrice());
	}

	[Fact]
	public void UpgradesRaiseStatsAndPrices()
	{
		Launch(true);
		Controller.UpdateStrength();
		Controller.UpdateSpeed();
		Controller.UpdateStamina();
		// Each upgrade changes its own stat (50 to 56, 30 to 32, 400 to 500), and game time reads
		// 500 after the stamina upgrade.
		Assert.Equal(new[] { 56, 32, 500, 500 }, new[] { Controller.GetStrength(), Controller.GetSpeed(), Controller.GetStamina(), Controller.GetGameTime() });
		Assert.Equal(new[] { 2, 2, 2 }, new[] { Controller.GetStrengthPoints(), Controller.GetSpeedPoints(), Controller.GetStaminaPoints() });
		Assert.Equal(new[] { 200, 200, 200 }, new[] { Controller.GetStrengthUpgradePrice(), Controller.GetSpeedUpgradePrice(), Controller.GetStaminaUpgradePrice() });
	}

	[Fact]
	public void PriceDoublesEachTimeAndPointsStopAtTen()
	{
		Launch(true);
		// Twelve upgrades double the price twelve times, 100 to 409600, which is 100 << 12, while
		// points rise by one each time until they hold at 10.
		for(int i = 0; i < 12; i++)
		{
			Controller.UpdateStrength();
		}

		Assert.Equal(100 << 12, Controller.GetStrengthUpgradePrice());
		Assert.Equal(10, Controller.GetStrengthPoints());
	}

	[Fact]
	public void SpendingLowersOnlyTheBalance()
	{
		Launch(true);
		// A negative amount lowers the balance (300 - 100 = 200) but leaves the lifetime total at
		// 300.
		Controller.UpdateCurrency(300);
		Controller.UpdateCurrency(-100);
		Assert.Equal(200, Controller.GetCurrency());
		Assert.Equal(300, Controller.GetTotalCurrency());
	}

	[Fact]
	public void KillsAreKeptByTypeAndTotalCountsOneToNine()
	{
		Launch(true);
		// The second argument is the count added to the first argument's type: type 1 gets 2 + 1 =
		// 3 and type 9 gets 1. The total is 2 + 1 + 1 = 4, so the 5 kills of type 10 are left out.
		Controller.UpdateKills(1, 2);
		Controller.UpdateKills(1, 1);
		Controller.UpdateKills(9, 1);
		Controller.UpdateKills(10, 5);
		Launch(false);
		Assert.Equal(3, Controller.GetKills(1));
		Assert.Equal(4, Controller.GetTotalKills());
	}

	[Fact]
	public void AdventuresUnlockAndKeepStars()
	{
		Launch(true);
		Controller.adventureNumber = 4;
		Constants.AdventuresData data = Controller.GetAdventuresData();
		Assert.Equal("Find your Mate", data.title);
		Assert.Equal(new[] { Constants.EnemyType.kEnemySnake }, data.type);
		Assert.Equal(Constants.ExtraType.kExtraMate, data.extra);
		Assert.Equal(400, data.reward);
		// Unlocking alone gives -1 stars, and unlocking again after stars are set keeps the 2
		// stars, which still hold after a relaunch.
		Controller.UnlockAdventure(3);
		Assert.Equal(-1, Controller.GetLevelStars(3));
		Controller.SetAventureStars(3, 2);
		Controller.UnlockAdventure(3);
		Launch(false);
		Assert.True(Controller.IsAdventureUnlocked(3));
		Assert.Equal(2, Controller.GetLevelStars(3));
	}

	[Fact]
	public void OnlyLevelOneStartsUnlockedAndUnknownAdventuresAreEmpty()
	{
		Launch(true);
		Assert.True(Controller.IsAdventureUnlocked(1));
		Assert.False(Controller.IsAdventureUnlocked(2));
		// Both 0 and 13 fall outside 1 to maxAdventures (12), and each yields data whose title and
		// goal join to an empty string and whose first enemy count and reward are both 0.
		foreach(int number in new[] { 0, 13 })
		{
			Controller.adventureNumber = number;
			Constants.AdventuresData data = Controller.GetAdventuresData();
			Assert.Equal(string.Empty, data.title + data.goal);
			Assert.Equal(0, data.enemyCount[0] + data.reward);
		}
	}

	[Fact]
	public void SessionChoicesAreKept()
	{
		// No Launch is called here; the game and battle types are static choices that tests
		// overwrite and none of these checks reads from the prefs file.
		Controller.SetGameType(Constants.GameType.kGameTypeBattle);
		Controller.SetBattleType(Constants.EnemyType.kEnemyBear);
		Assert.Equal(Constants.GameType.kGameTypeBattle, Controller.GetGameType());
		Assert.Equal(Constants.EnemyType.kEnemyBear, Controller.GetBattleType());
		Assert.Equal(3, Controller.battleEnemyCount);
		Assert.Equal(12, Controller.maxAdventures);
	}

	[Fact]
	public void SavedCountersAndTogglesStep()
	{
		Launch(true);
		int[] dayTimes = new int[5];
		for(int i = 0; i < dayTimes.Length; i++)
		{
			Controller.SetDayTimeValue();
			dayTimes[i] = Controller.GetDayTimeValue();
		}

		int[] rewards = new int[6];
		for(int i = 0; i < rewards.Length; i++)
		{
			Controller.UpdateRewardVideoValue();
			rewards[i] = Controller.GetRewardVideoValue();
		}

		// The day time value wraps after 3 (1, 2, 3, 0, 1), and the reward video value rises by
		// 200 from 100 up to 1000, then stays there.
		Assert.Equal(new[] { 1, 2, 3, 0, 1 }, dayTimes);
		Assert.Equal(new[] { 200, 400, 600, 800, 1000, 1000 }, rewards);
		// Attack type and combination value go 0 to 1 and back to 0 on a second call, while rain
		// count and play count each rise by one per call.
		Controller.SetPlayerAttackType();
		Controller.UpdateCombinationValue();
		Controller.SetRainCount();
		Controller.UpdateGamePlayCount();
		Controller.UpdateGamePlayCount();
		Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { Controller.GetPlayerAttackType(), Controller.GetCombinationValue(), Controller.GetRainCount(), Controller.GetGamePlayCount() });
		Controller.SetPlayerAttackType();
		Controller.UpdateCombinationValue();
		Assert.Equal(0, Controller.GetPlayerAttackType() + Controller.GetCombinationValue());
	}
}
