/// <summary>
/// Shared numbers and enums, plus the mission record that GameController reads to count kills: it
/// matches each kill's EnemyType against type and its ExtraType against extra.
/// </summary>
public static class Constants
{
	public const int Zero = 0;
	public const int One = 1;
	public const int Two = 2;
	public const int Three = 3;
	public const int Four = 4;
	public const int Five = 5;
	public const int Six = 6;
	public const int Seven = 7;
	public const int Eight = 8;
	public const int Nine = 9;
	public const int Ten = 10;
	public const int Eleven = 11;
	public const int Twelve = 12;
	
	public enum GameType
	{
		kGameTypeAdventure,
		kGameTypeBattle
	}
	
	/// <summary>
	/// GameController.GetEnemyTypeNumber gives each value's position plus one (kEnemyBabe 1,
	/// kEnemyBear 8), and GetEnemyTag drops the kEnemy prefix, so reordering or renaming members
	/// changes both.
	/// </summary>
	public enum EnemyType
	{
		kEnemyBabe,
		kEnemyOwl,
		kEnemyWolf,
		kEnemySnake,
		kEnemyRaptor,
		kEnemyEagle,
		kEnemyRoadWorker,
		kEnemyBear
	}
	
	public enum ExtraType
	{
		kExtraNone,
		kExtraMate
	}
	
	public enum EnemyState
	{
		kEnemyFree,
		kEnemyIdle,
		kEnemyRunning,
		kEnemyChangingDirection,
		kEnemyAttacking,
		kEnemyDead
	}
	
	/// <summary>
	/// One adventure's mission: kill enemyCount[i] enemies of type[i], with the given extra.
	/// </summary>
	public class AdventuresData
	{
		public string title;
		public string goal;
		/// <summary>
		/// Runs parallel to type, so enemyCount[i] is the target for type[i]; GameController sizes
		/// its kill counters from this array's length.
		/// </summary>
		public int[] enemyCount;
		public int reward;
		public EnemyType[] type;
		/// <summary>
		/// A kill counts only when its extra equals this one.
		/// </summary>
		public ExtraType extra;
		public int extraCount;
		
		public AdventuresData(string title, string goal, int[] enemyCount, int reward, EnemyType[] type, ExtraType extra, int extraCount)
		{
			this.title = title;
			this.goal = goal;
			this.enemyCount = enemyCount;
			this.reward = reward;
			this.type = type;
			this.extra = extra;
			this.extraCount = extraCount;
		}
	}
}
