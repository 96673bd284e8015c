using System;
using UnityEngine;

/// <summary>
/// Runs one scene's session: it starts the enemy pool, keeps the player's health and the session's
/// earnings, and counts an adventure's kills until its mission is met.
/// </summary>
public class GameController : MonoBehaviour
{
	public GameObject player;
	
	public float maxTerrainXPos;
	public float maxTerrainZPos;
	
	public Enemy[] enemies;
	
	public int playerHealth = 100;
	public int earnings;
	
	private static GameController sharedController;
	
	private bool canInteract;
	
	private int[] adventureKills;
	
	public static GameController SharedController()
	{
		return sharedController;
	}
	
	public bool CanInteract
	{
		get
		{
			return canInteract;
		}
	}
	
	void Awake()
	{
		sharedController = this;
		
		Controller.Init();
	}
	
	void Start()
	{
		adventureKills = new int[Controller.GetAdventuresData().enemyCount.Length];
		
		foreach(Enemy enemy in enemies)
		{
			enemy.Reset();
			enemy.gameObject.SetActive(true);
		}
		
		canInteract = true;
	}
	
	public void ApplyPlayerDamage(int damage)
	{
		playerHealth -= damage;
		
		if(playerHealth <= 0)
		{
			canInteract = false;
		}
	}
	
	public void UpdateData(int reward, Constants.EnemyType type, Constants.ExtraType extra)
	{
		earnings += reward;
		
		if(Controller.GetGameType() == Constants.GameType.kGameTypeAdventure)
		{
			CountAdventureKill(type, extra);
		}
	}
	
	/// <summary>
	/// The pool's enemy is freed and deactivated, ready to be activated again.
	/// </summary>
	public void ReduceEnemies(Enemy enemy)
	{
		enemy.Reset();
	}
	
	public int GetEnemyTypeNumber(Constants.EnemyType type)
	{
		return (int)type + Constants.One;
	}
	
	/// <summary>
	/// The type's name without its prefix: kEnemyRaptor is tagged "Raptor".
	/// </summary>
	public string GetEnemyTag(Constants.EnemyType type)
	{
		return type.ToString().Substring("kEnemy".Length);
	}
	
	private void CountAdventureKill(Constants.EnemyType type, Constants.ExtraType extra)
	{
		Constants.AdventuresData data = Controller.GetAdventuresData();
		int index = Array.IndexOf(data.type, type);
		
		if(index < 0 || extra != data.extra)
		{
			return;
		}
		
		adventureKills[index]++;
		
		for(int i = 0; i < data.enemyCount.Length; i++)
		{
			if(adventureKills[i] < data.enemyCount[i])
			{
				return;
			}
		}
		
		Controller.UpdateCurrency(data.reward);
		Controller.UnlockAdventure(Controller.adventureNumber + Constants.One);
		
		canInteract = false;
	}
}
