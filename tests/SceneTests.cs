/*
 * Scene-level tests that build a game scene with Example, add pooled enemies and run frames to
 * check how enemies idle, chase, flee, steer, attack, die and pay out. Each test gets a fresh
 * adventure 1 scene from the constructor. Begin runs two frames so the pool can activate the
 * enemies, then provokes the chosen ones. The Controller values checked after kills are the same
 * saved values ControllerTests covers.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Scenes built as the example builds them, with the GameController starting its pool and the
/// stand-in engine running the frames.
/// </summary>
[Collection("Game")]
public class SceneTests
{
	private GameController game;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from fresh prefs, adventure
	/// mode, adventure 1 and a newly built scene.
	/// </summary>
	public SceneTests()
	{
		ControllerTests.Launch(true);
		Controller.SetGameType(Constants.GameType.kGameTypeAdventure);
		Controller.adventureNumber = Constants.One;
		game = Example.BuildScene();
	}

	private Enemy Add(Constants.EnemyType type, float z)
	{
		// Places the enemy at x 0 and height 1 at the given z, and passes true as the third
		// argument only for wolves.
		return Example.AddEnemy(game, type, type == Constants.EnemyType.kEnemyWolf, new Vector3(0, 1, z));
	}

	private static void Begin(params Enemy[] provoked)
	{
		// Two frames give the pool time to activate the added enemies before any are provoked;
		// provoking earlier would hit enemies that are still inactive.
		Example.Run(2 * Example.FrameTime);
		foreach(Enemy enemy in provoked)
		{
			Example.Provoke(enemy);
		}
	}

	private static bool Red(Enemy enemy)
	{
		// Reads the bar's texture color, which these tests use to tell the low-energy state apart
		// from the normal one.
		return enemy.energyBar.GetComponent<EnergyBarToolkit.FilledRenderer3D>().textureBarColor == Color.red;
	}

	[Fact]
	public void RainFallsOnTheSixthPlayNotTheFifth()
	{
		GameObject rain = new GameObject("Rain");
		rain.SetActive(false);
		for(int play = 1; play <= 6; play++)
		{
			// Each new EffectsHandler counts as one play, so only the sixth one turns on the rain
			// object, and the rain count ends at 6.
			new GameObject("Effects").AddComponent<EffectsHandler>().rainEffects = new GameObject[] { rain };
			Example.Run(Example.FrameTime);
			Assert.Equal(play == 6, rain.activeSelf);
		}

		Assert.Equal(6, Controller.GetRainCount());
	}

	[Fact]
	public void PoolSpawnsIdleEnemiesWithFullGreenBars()
	{
		Enemy wolf = Add(Constants.EnemyType.kEnemyWolf, -20);
		// Added enemies stay inactive until frames run.
		Assert.False(wolf.gameObject.activeSelf);
		Begin();
		Assert.True(wolf.gameObject.activeSelf && wolf.CanProvoke());
		Assert.Equal("Wolf", wolf.tag);
		Assert.Equal(new[] { 80, 80 }, new[] { wolf.energyBar.valueCurrent, wolf.energyBar.valueMax });
		Assert.False(Red(wolf));
		// An idle enemy plays "look" at 1.5 seconds and is back on "idle" one second later.
		Assert.Equal(0.5f, wolf.lineCastEnd.position.y, 3);
		Assert.True(wolf.animation.IsPlaying("idle"));
		Example.Run(1.5f);
		Assert.True(wolf.animation.IsPlaying("look"));
		Example.Run(1);
		Assert.True(wolf.animation.IsPlaying("idle"));
	}

	[Fact]
	public void ProvokedAttackerChasesAndOthersFlee()
	{
		Enemy wolf = Add(Constants.EnemyType.kEnemyWolf, -25);
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		Begin(wolf, babe);
		Assert.True(wolf.animation.IsPlaying("run") && wolf.attackSource.isPlaying && !wolf.CanProvoke());
		Example.Run(1);
		// The provoked wolf ends within 15 to 22 units of the player and the babe within 13 to 20.
		Assert.InRange(Example.Distance(wolf, game), 15, 22);
		Assert.InRange(Example.Distance(babe, game), 13, 20);
	}

	[Fact]
	public void FleeingEnemyVeersAwayFromAPlayerAtAnotherHeight()
	{
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		// The player is raised to height 3 and moved to x -3, and the fleeing babe's x moves past
		// 0.3.
		game.player.transform.position = new Vector3(-3, 3, 0);
		Begin(babe);
		Example.Run(0.5f);
		Assert.True(babe.transform.position.x > 0.3f);
	}

	[Fact]
	public void ObstacleAcrossTheLineTurnsTheEnemyUntilClear()
	{
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		// A "Terrain" box sits between the babe at z 10 and z 12. After one frame the babe has
		// turned to yaw 20 without moving in z, and after 0.2 seconds more its x has changed.
		Example.Box("Rock", new Vector3(0, 1, 12), new Vector3(1, 2, 1)).tag = "Terrain";
		Begin(babe);
		Example.Run(Example.FrameTime);
		Assert.Equal(20, babe.transform.eulerAngles.y, 0);
		Assert.Equal(10, babe.transform.position.z, 3);
		Example.Run(0.2f);
		Assert.NotEqual(0, babe.transform.position.x, 1);
	}

	[Fact]
	public void RunningEnemyTiltsToTheSlope()
	{
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		// The slope is a box tilted 20 degrees about x, and the babe's pitch after 0.25 seconds
		// must land within 5 to 25 degrees.
		Example.Box("Slope", new Vector3(0, 0, 10), new Vector3(10, 1, 10)).transform.eulerAngles = new Vector3(20, 0, 0);
		Begin(babe);
		Example.Run(0.25f);
		Assert.InRange(babe.transform.eulerAngles.x, 5, 25);
	}

	[Fact]
	public void RaptorIsHeldAtItsHeightAndUpright()
	{
		Enemy raptor = Add(Constants.EnemyType.kEnemyRaptor, 10);
		Begin();
		// After one frame the raptor is back at height 12.46 with pitch and roll set to 0, while
		// its yaw of 45 is kept.
		raptor.transform.eulerAngles = new Vector3(30, 45, 10);
		Example.Run(Example.FrameTime);
		Assert.Equal(12.46f, raptor.transform.position.y, 3);
		Assert.Equal(new[] { 0, 45, 0 }, new[] { (int)raptor.transform.eulerAngles.x, (int)raptor.transform.eulerAngles.y, (int)raptor.transform.eulerAngles.z });
	}

	[Fact]
	public void AttackerInRangeHurtsThePlayerUntilItIsLeft()
	{
		Enemy wolf = Add(Constants.EnemyType.kEnemyWolf, -5);
		Begin(wolf);
		Example.Run(1.1f);
		Assert.True(wolf.animation.IsPlaying("attack"));
		// By 1.1 seconds the wolf is attacking, player health reads 80, the hurt sound plays and
		// the player is turned to yaw 180.
		Assert.Equal(80, game.playerHealth);
		Assert.True(game.player.GetComponent<KTPlayer>().hurtSource.isPlaying);
		Assert.Equal(180, game.player.transform.eulerAngles.y, 0);
		// Moving the player to z 20 drops the wolf to idle, and once the attack has stopped the
		// player's reset yaw of 0 is left alone.
		game.player.transform.position = new Vector3(0, 1, 20);
		Example.Run(Example.FrameTime);
		Assert.True(wolf.animation.IsPlaying("idle"));
		game.player.transform.eulerAngles = Vector3.zero;
		Example.Run(Example.FrameTime);
		Assert.Equal(0, game.player.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void AttackerDroppedByItsTickRunsAgainWhenProvoked()
	{
		Enemy wolf = Add(Constants.EnemyType.kEnemyWolf, -5);
		Begin(wolf);
		Example.Run(Example.FrameTime);
		// The wolf falls back to idle once the player is moved to z 12, yet a new Provoke sets it
		// running again.
		game.player.transform.position = new Vector3(0, 1, 12);
		Example.Run(0.5f);
		Assert.True(wolf.animation.IsPlaying("idle"));
		Example.Provoke(wolf);
		Example.Run(0.5f);
		Assert.True(wolf.animation.IsPlaying("run"));
	}

	[Fact]
	public void AttackerGivesUpOnlyAtTwiceItsRange()
	{
		Enemy wolf = Add(Constants.EnemyType.kEnemyWolf, -5);
		Begin(wolf);
		Example.Run(Example.FrameTime);
		// The wolf's give-up point falls between a player z of 14.9, where it keeps attacking, and
		// 15.1, where it goes idle.
		game.player.transform.position = new Vector3(0, 1, 14.9f);
		Example.Run(Example.FrameTime);
		Assert.True(wolf.animation.IsPlaying("attack"));
		game.player.transform.position = new Vector3(0, 1, 15.1f);
		Example.Run(Example.FrameTime);
		Assert.True(wolf.animation.IsPlaying("idle"));
	}

	[Fact]
	public void PlayEndsWhenThePlayerIsDown()
	{
		Enemy wolf = Add(Constants.EnemyType.kEnemyWolf, -5);
		// With 10 health one hit brings health to 0, not below it, ends play and sends the wolf
		// back to idle.
		game.playerHealth = 10;
		Begin(wolf);
		Example.Run(1.1f);
		Assert.Equal(0, game.playerHealth);
		Assert.False(game.CanInteract);
		Assert.True(wolf.animation.IsPlaying("idle"));
	}

	[Fact]
	public void KilledEnemySavesItsKillAndRewardOnce()
	{
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		Begin();
		// Energy 80 - 50 = 30, and two more hits give -20, so the bar value is not held at zero.
		// The kill, 60 currency and 60 earnings are counted once although the third hit came after
		// death.
		babe.ApplyDamage(50);
		Assert.Equal(30, babe.energyBar.valueCurrent);
		babe.ApplyDamage(50);
		babe.ApplyDamage(50);
		Assert.True(babe.animation.IsPlaying("death") && babe.deathSource.isPlaying);
		Assert.Equal(-20, babe.energyBar.valueCurrent);
		Assert.Equal(new[] { 1, 60, 60 }, new[] { Controller.GetKills(1), Controller.GetCurrency(), game.earnings });
		// Remove hands the enemy back to the pool as free and deactivates it.
		babe.Remove();
		Assert.True(babe.IsFree() && !babe.gameObject.activeSelf);
	}

	[Fact]
	public void BarTurnsRedAtThirtyFive()
	{
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		Begin();
		// Energy 80 - 44 = 36 keeps the bar unchanged, and one more point, 35, turns it red.
		babe.ApplyDamage(44);
		Assert.False(Red(babe));
		babe.ApplyDamage(1);
		Assert.True(Red(babe));
	}

	[Fact]
	public void EnemyWithoutDeathClipShowsItsDieEffectAndHides()
	{
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		// With "none" as the death clip, death makes the collider a trigger and shows the die
		// effect, and the renderer is switched off within 0.3 seconds.
		babe.deathAnimName = "none";
		babe.dieEffect = new GameObject("Die");
		Begin();
		babe.ApplyDamage(80);
		Assert.True(babe.collider.isTrigger && babe.dieEffect.activeSelf && babe.GetComponent<Renderer>().enabled);
		Example.Run(0.3f);
		Assert.False(babe.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void DeadEnemyInTheAirFallsAndFreezesOnTheGround()
	{
		// Spawned at height 5 and killed, the babe falls and after 2 seconds rests between heights
		// 0.85 and 1 with every rigidbody axis frozen.
		Enemy babe = Example.AddEnemy(game, Constants.EnemyType.kEnemyBabe, false, new Vector3(0, 5, 10));
		Begin();
		babe.ApplyDamage(80);
		Example.Run(2);
		Assert.InRange(babe.transform.position.y, 0.85f, 1);
		Assert.Equal(RigidbodyConstraints.FreezeAll, babe.rigidbody.constraints);
	}

	[Fact]
	public void RunningEnemiesFarFromThePlayerGiveUp()
	{
		Enemy wolf = Add(Constants.EnemyType.kEnemyWolf, -35);
		Enemy near = Add(Constants.EnemyType.kEnemyBabe, 35);
		Enemy far = Add(Constants.EnemyType.kEnemyBabe, 105);
		// Zero speed keeps the enemies where they start, so only the distance to the player
		// decides who gives up. The wolf at -35 does so by 2.1 seconds and the babe at 105 by 5.1
		// seconds, while the babe at 35 keeps running.
		wolf.speed = near.speed = far.speed = 0;
		Begin(wolf, near, far);
		Example.Run(2.1f);
		Assert.True(wolf.IsSafe && wolf.CanProvoke());
		Assert.False(far.IsSafe);
		Example.Run(3);
		Assert.True(far.IsSafe && far.CanProvoke());
		Assert.False(near.IsSafe);
	}

	[Fact]
	public void EnemyBeyondTheMapDiesWithoutSoundOrReward()
	{
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		Begin();
		// At x 250 the babe plays its death clip within 5.1 seconds, but without the death sound
		// and without adding currency or kills.
		babe.transform.position = new Vector3(250, 1, 10);
		Example.Run(5.1f);
		Assert.True(babe.animation.IsPlaying("death"));
		Assert.False(babe.deathSource.isPlaying);
		Assert.Equal(0, Controller.GetCurrency() + Controller.GetTotalKills());
	}

	[Fact]
	public void MetMissionPaysUnlocksTheNextAndEndsPlay()
	{
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		Enemy otherBabe = Add(Constants.EnemyType.kEnemyBabe, 15);
		Begin();
		// In adventure 1 one babe kill leaves play running and the second ends it, brings currency
		// to 320 and unlocks adventure 2.
		babe.ApplyDamage(80);
		Assert.True(game.CanInteract);
		otherBabe.ApplyDamage(80);
		Assert.False(game.CanInteract);
		Assert.Equal(320, Controller.GetCurrency());
		Assert.True(Controller.IsAdventureUnlocked(2));
	}

	[Fact]
	public void MissionCountsOnlyKillsWithItsExtra()
	{
		// Adventure 4 wants a snake with the mate extra, so the plain snake kill leaves play
		// running and the mate kill ends it and unlocks adventure 5.
		Controller.adventureNumber = Constants.Four;
		Enemy snake = Add(Constants.EnemyType.kEnemySnake, 10);
		Enemy mate = Add(Constants.EnemyType.kEnemySnake, 15);
		mate.extra = Constants.ExtraType.kExtraMate;
		Begin();
		snake.ApplyDamage(80);
		Assert.True(game.CanInteract);
		mate.ApplyDamage(80);
		Assert.False(game.CanInteract);
		Assert.True(Controller.IsAdventureUnlocked(5));
	}

	[Fact]
	public void BattleKillsCountForNoMission()
	{
		// In battle mode the same two kills neither end play nor unlock adventure 2.
		Controller.SetGameType(Constants.GameType.kGameTypeBattle);
		Enemy babe = Add(Constants.EnemyType.kEnemyBabe, 10);
		Enemy otherBabe = Add(Constants.EnemyType.kEnemyBabe, 15);
		Begin();
		babe.ApplyDamage(80);
		otherBabe.ApplyDamage(80);
		Assert.True(game.CanInteract);
		Assert.False(Controller.IsAdventureUnlocked(2));
	}
}
