/*
 * Acts out one adventure session by stepping frames through Run. It picks adventure one, then
 * builds the terrain, the player, a GameController and a pool of three inactive enemies. Between
 * runs it pokes the enemies and Controller directly where menus and input would. GameController's
 * Start activates the pool, and KTPlayer turns toward whichever enemy holds its look target. Main
 * then provokes enemies, walks the player away and hits each babe twice with the player's
 * strength. Last, it buys a strength upgrade if currency allows, printing the state after each
 * stage.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the engine's part: it builds one scene as a scene file would hold it and runs its frames,
/// and acts where the game's menus and player scripts would.
/// </summary>
public static class Example
{
	/// <summary>
	/// One frame is 0.02 s, so 50 frames make a second and Run(5) steps 250 frames.
	/// </summary>
	public const float FrameTime = 0.02f;

	static void Main()
	{
		// Game type and adventure are chosen before any frame runs, because GameController.Start
		// sizes its kill counters from Controller.GetAdventuresData() for the adventure chosen
		// here.
		Controller.SetGameType(Constants.GameType.kGameTypeAdventure);
		Controller.adventureNumber = Constants.One;
		Constants.AdventuresData mission = Controller.GetAdventuresData();
		Console.WriteLine("Chosen: adventure {0}, {1}: {2}", Controller.adventureNumber, mission.title, mission.goal);

		GameController game = BuildScene();
		// Both effects start inactive; the later print reports rain as whether either has since
		// been switched on.
		GameObject[] rain = { Effect("Rain"), Effect("Storm") };
		new GameObject("Effects").AddComponent<EffectsHandler>().rainEffects = rain;
		// Only the wolf is built with canAttack. Seen from the player at (0,1,0), the wolf is 25
		// away and each babe is √(5² + 15²) ≈ 15.8 away.
		Enemy wolf = AddEnemy(game, Constants.EnemyType.kEnemyWolf, true, new Vector3(25, 1, 0));
		Enemy babe = AddEnemy(game, Constants.EnemyType.kEnemyBabe, false, new Vector3(-5, 1, 15));
		Enemy otherBabe = AddEnemy(game, Constants.EnemyType.kEnemyBabe, false, new Vector3(5, 1, 15));
		// The enemies are still inactive when the first frame gathers its behaviours, so
		// GameController's Start activates them there. They receive Awake and Start in the second
		// frame.
		Run(2 * FrameTime);
		Console.WriteLine("Rain: {0} (rain count {1})", Array.Exists(rain, effect => effect.activeSelf), Controller.GetRainCount());
		Console.WriteLine("Strength {0} (level {1}, upgrade {2}), currency {3}, total {4}, kills {5}", Controller.GetStrength(), Controller.GetStrengthPoints(), Controller.GetStrengthUpgradePrice(), Controller.GetCurrency(), Controller.GetTotalCurrency(), Controller.GetTotalKills());
		Console.WriteLine("Spawned: wolf {0} idle {1}, babe bar {2}/{3} {4}", wolf.tag, wolf.animation.IsPlaying("idle"), babe.energyBar.valueCurrent, babe.energyBar.valueMax, BarColor(babe));

		// The babes are provoked before fleeStart is taken, so the later print compares the first
		// babe's distance before and after Run(5).
		Provoke(babe);
		Provoke(otherBabe);
		float fleeStart = Distance(babe, game);
		Provoke(wolf);
		Console.WriteLine("Wolf provoked: running {0}, distance {1:F1}", wolf.animation.IsPlaying("run"), Distance(wolf, game));
		Run(5);
		Console.WriteLine("Wolf: attacking {0} at distance {1:F1}, player turned to {2:F0} degrees, player health {3}", wolf.animation.IsPlaying("attack"), Distance(wolf, game), game.player.transform.eulerAngles.y, game.playerHealth);
		Console.WriteLine("Babe fled from {0:F1} to {1:F1}", fleeStart, Distance(babe, game));

		// 150 frames at 0.2 units each move the player 30 units toward −x over 3 s of game time;
		// the print after the loop checks whether the wolf went back to idle.
		for(int frame = 0; frame < 150; frame++)
		{
			// The position is set directly, as input would; the player has no Rigidbody, so the
			// engine's Move step never touches it.
			game.player.transform.position = game.player.transform.position - new Vector3(0.2f, 0, 0);
			Run(FrameTime);
		}
		Console.WriteLine("Player walked away: wolf idle {0} at distance {1:F1}, player health {2}", wolf.animation.IsPlaying("idle"), Distance(wolf, game), game.playerHealth);

		// Each babe is hit twice, in array order, with the strength read at that moment; whether
		// two hits kill is decided inside Enemy.
		foreach(Enemy target in new Enemy[] { babe, babe, otherBabe, otherBabe })
		{
			target.ApplyDamage(Controller.GetStrength());
			Console.WriteLine("Hit {0} for {1}: bar {2} {3}", target.type, Controller.GetStrength(), target.energyBar.valueCurrent, BarColor(target));
		}
		// GetEnemyTypeNumber(kEnemyBabe) is the enum value 0 plus one, so Controller.GetKills
		// receives 1.
		Console.WriteLine("Kills {0}, currency {1}, total {2}, session {3}", Controller.GetKills(game.GetEnemyTypeNumber(Constants.EnemyType.kEnemyBabe)), Controller.GetCurrency(), Controller.GetTotalCurrency(), game.earnings);
		// CanInteract goes false once playerHealth reaches 0 or every mission count is met; only
		// the second case pays the reward and unlocks adventure Two.
		Console.WriteLine("Mission met: play ended {0}, adventure 2 unlocked {1}", !game.CanInteract, Controller.IsAdventureUnlocked(Constants.Two));

		babe.Remove();
		Console.WriteLine("Dead babe removed: free {0}, active {1}", babe.IsFree(), babe.gameObject.activeSelf);

		// Buys one upgrade only when currency covers the price, and it pays before UpdateStrength.
		if(Controller.GetCurrency() >= Controller.GetStrengthUpgradePrice())
		{
			Controller.UpdateCurrency(-Controller.GetStrengthUpgradePrice());
			Controller.UpdateStrength();
		}
		Console.WriteLine("Upgrade bought: strength {0}, next price {1}, currency {2}", Controller.GetStrength(), Controller.GetStrengthUpgradePrice(), Controller.GetCurrency());
	}

	/// <summary>
	/// A terrain 400 wide with its top at 0, the player on it, and the GameController, as a scene
	/// file holds them.
	/// </summary>
	public static GameController BuildScene()
	{
		// Empties Engine.objects first, so objects from an earlier build stop receiving frames.
		Engine.Clear();
		// A box 1 high centred at y −0.5 spans −1 to 0, and maxTerrainXPos and maxTerrainZPos of
		// 200 are the half-widths of its 400.
		Box("Terrain", new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400)).tag = "Terrain";
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.transform.position = new Vector3(0, 1, 0);
		// KTPlayer.TakeDamage plays this source only when it is set.
		player.AddComponent<KTPlayer>().hurtSource = player.AddComponent<AudioSource>();
		GameController game = new GameObject("GameController").AddComponent<GameController>();
		game.player = player;
		game.maxTerrainXPos = 200;
		game.maxTerrainZPos = 200;
		// Starts empty so AddEnemy can grow it one slot at a time; it must be filled before the
		// first frame, when Start walks it.
		game.enemies = new Enemy[0];
		return game;
	}

	/// <summary>
	/// An enemy 1 by 2 by 1 in the GameController's pool, inactive as a pooled one is.
	/// </summary>
	public static Enemy AddEnemy(GameController game, Constants.EnemyType type, bool canAttack, Vector3 position)
	{
		// The box is named after the enum value, e.g. "kEnemyWolf". With drag 5, the engine scales
		// velocity by 1 − 5 × 0.02 = 0.9 each frame.
		GameObject body = Box(type.ToString(), position, new Vector3(1, 2, 1));
		body.AddComponent<Rigidbody>().drag = 5;
		body.AddComponent<Renderer>();
		Animation animation = body.AddComponent<Animation>();
		foreach(string clip in new string[] { "idle", "look", "run", "attack", "death" })
		{
			// Every clip lasts 1 s and is stored under the names the fields below hand to Enemy.
			animation.AddClip(new AnimationClip { length = 1 }, clip);
		}

		Enemy enemy = body.AddComponent<Enemy>();
		enemy.type = type;
		enemy.canAttack = canAttack;
		enemy.speed = 300;
		enemy.damageValue = 20;
		enemy.runAnimSpeed = 1.5f;
		enemy.idleAnimName = new string[] { "idle", "look" };
		enemy.runningAnimName = "run";
		enemy.attackAnimName = "attack";
		enemy.deathAnimName = "death";
		enemy.attackSource = body.AddComponent<AudioSource>();
		enemy.deathSource = body.AddComponent<AudioSource>();
		// Children are placed in world space and then parented, keeping their offset: LineCastEnd
		// sits 2 units ahead on z and the bar 2 above the centre.
		enemy.lineCastEnd = Child(body, "LineCastEnd", new Vector3(0, 0, 2)).transform;
		GameObject bar = Child(body, "EnergyBar", new Vector3(0, 2, 0));
		enemy.energyBar = bar.AddComponent<EnergyBar>();
		bar.AddComponent<EnergyBarToolkit.FilledRenderer3D>();
		// Deactivated last, so the body stays out of frames until GameController.Start activates
		// it.
		body.SetActive(false);
		Array.Resize(ref game.enemies, game.enemies.Length + 1);
		game.enemies[game.enemies.Length - 1] = enemy;
		return enemy;
	}

	public static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		GameObject box = new GameObject(name);
		box.transform.position = position;
		box.AddComponent<Collider>().size = size;
		return box;
	}

	public static void Run(float seconds)
	{
		// The half-frame margin absorbs float drift. Run(0.04) runs frames at time 0 and 0.02,
		// then stops at 0.04, which is above 0.03, for exactly two frames.
		for(float time = 0; time < seconds - FrameTime / 2; time += FrameTime)
		{
			Engine.RunFrame(FrameTime);
		}
	}

	public static float Distance(Enemy enemy, GameController game)
	{
		return Vector3.Distance(enemy.transform.position, game.player.transform.position);
	}

	public static void Provoke(Enemy enemy)
	{
		// CanProvoke gates both steps, and IsSafe is cleared before Provoked runs.
		if(enemy.CanProvoke())
		{
			enemy.IsSafe = false;
			enemy.Provoked();
		}
	}

	private static string BarColor(Enemy enemy)
	{
		// Only an exact Color.red reads as red; any other colour, including the default black,
		// prints as green.
		return enemy.energyBar.GetComponent<EnergyBarToolkit.FilledRenderer3D>().textureBarColor == Color.red ? "red" : "green";
	}

	private static GameObject Effect(string name)
	{
		GameObject effect = new GameObject(name);
		effect.SetActive(false);
		return effect;
	}

	private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		// The world position is set while the child has no parent; the parent setter keeps it and
		// stores the offset as local.
		child.transform.position = parent.transform.position + localPosition;
		child.transform.parent = parent.transform;
		return child;
	}
}
