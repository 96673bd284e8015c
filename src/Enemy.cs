/*
 * Drives one enemy through a state machine. Reset readies it as Free and deactivates it, Start
 * calls Init to make it Idle, and Provoked sets it Running. Nearby players or obstacles switch it
 * to Attacking or ChangingDirection until it goes back to Idle or becomes Dead. Update handles
 * attack range, obstacle turning, slope tilt and the dead body's fall, while FixedUpdate sets
 * velocity from the facing direction. Init reads the transform cached by Reset, so Reset must run
 * first. ApplyDamage can end in Die plus kill and currency updates in Controller, and Remove hands
 * a dead enemy back to GameController.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour
{
	// Public
	public Transform lineCastEnd;
	
	public Constants.EnemyType type;
	public Constants.ExtraType extra;
	
	public EnergyBar energyBar;

	/// <summary>
	/// Reset restores health from this value, and the energy bar turns red once health is 35 or
	/// less.
	/// </summary>
	public int maxHealth = 80;
	public int rewardValue = 60;
    public int smallColliderMultiplier = 1;

	public GameObject bloodEffect;
	public GameObject dieEffect;

	public int damageValue;

	public LayerMask linecastTargetLayer;
	
	public bool canAttack;
	public bool isSmall;

	public int speed;
	
	public float attackAnimSpeed = 1f;
	public float runAnimSpeed;
	
	/// <summary>
	/// An attack starts within this distance and is dropped beyond twice this distance.
	/// </summary>
	public float distanceCheckValue = 10f;
	
	public string[] idleAnimName;
	public string deathAnimName;
	public string runningAnimName;
	public string attackAnimName;
	
	public AudioSource deathSource;
	public AudioSource attackSource;

	// Private
	private Constants.EnemyState state;
	
	private int typeNumber;
	
	private int health;
	
	/// <summary>
	/// Grows while the enemy is off terrain; past 0.5 seconds, DoPhysics forces it downward.
	/// </summary>
	private float inAirTime;
	
	private float lastYPos;
	
	private bool shouldStopLooking;
	private bool isGrounded;
	private bool isSafe;
	/// <summary>
	/// Set by Die so the body keeps falling until it is grounded, and cleared once it is frozen
	/// there.
	/// </summary>
	private bool canCheckAfterDeath;

	private Rigidbody myRigidbody;

	private Transform myTransform;
	private Transform playerTransform;

	private Vector3 targetDir;
	
	void Start()
	{
		Init();
	}

	void OnDestroy()
	{
		CancelInvoke();
	}

	private void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.CompareTag("Terrain"))
		{
			isGrounded = true;
			
			inAirTime = 0;
		}
	}

	private void OnCollisionExit(Collision other)
	{
		if (other.gameObject.CompareTag("Terrain"))
		{
			isGrounded = false;
		}
	}
	
	void Update()
	{
		if(state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyChangingDirection || state == Constants.EnemyState.kEnemyAttacking)
		{
			if(state == Constants.EnemyState.kEnemyAttacking || state == Constants.EnemyState.kEnemyRunning)
			{
				if(canAttack)
				{
					CheckForAttack();
				}
			}
			
			if(state != Constants.EnemyState.kEnemyAttacking)
			{
				if(GameController.SharedController().CanInteract)
				{
					CheckInFront();	
					
					RotateOnSlope();
				}
			}
		}
		else if(state == Constants.EnemyState.kEnemyDead)
		{
			RotateOnSlope();
			
			if(!IsGrounded() && canCheckAfterDeath)
			{
				// Loosening FreezeAll to freeze only rotation and X/Z lets the dead body drop
				// straight down at 5 units per second.
				if(myRigidbody.constraints == RigidbodyConstraints.FreezeAll)
				{
					myRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
				}
				
				myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, -5f, myRigidbody.velocity.z);
			}
			else
			{
				// Once grounded, the body freezes again; clearing canCheckAfterDeath keeps it from
				// re-entering the fall branch.
				if(myRigidbody.constraints != RigidbodyConstraints.FreezeAll)
				{
					myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
					canCheckAfterDeath = false;
				}	
			}
		}
		
		UpdateAirTime();

        // Raptor-tagged enemies are clamped to a fixed minimum height and kept upright, with pitch
        // and roll zeroed every frame.
        if (myTransform.tag.Equals("Raptor"))
        {
			if(myTransform.position.y < 12.46f)
			{
				myTransform.position = new Vector3(myTransform.position.x, 12.46f, myTransform.position.z);
			}
			
            myTransform.eulerAngles = new Vector3(0, myTransform.eulerAngles.y, 0);
        }
	}
	
	void FixedUpdate()
	{
		DoPhysics();
	}
	
	private bool IsGrounded()
	{
		bool grounded = false;
		
		RaycastHit hit;
		
		Ray ray = new Ray(collider.bounds.center, Vector3.down);

		// The ray only reaches half the collider's height below its center, so it hits terrain
		// only at the collider's bottom.
		if(Physics.Raycast(ray, out hit, collider.bounds.extents.y))
		{
			if(hit.transform.tag.Equals("Terrain"))
			{ 
				grounded = true;
				
			}
		}
		
		return grounded;
	}

	private void CheckForAttack()
	{
		float distance = Vector3.Distance(myTransform.position, playerTransform.position);
		
		if(distance <= distanceCheckValue)
		{
			// Entering the attack happens once: it cancels the idle chain and any old damage
			// ticks, then starts ticks at half the attack clip's length. For example, a 1.2 s clip
			// ticks every 0.6 s, each dealing damageValue / 2 in integer division (15 gives 7).
			if(state != Constants.EnemyState.kEnemyAttacking)
			{
				state = Constants.EnemyState.kEnemyAttacking;
				
				animation[attackAnimName].speed = attackAnimSpeed;

				CancelInvoke("ContinueIdleAnimation");
				animation.CrossFade(attackAnimName);

				CancelInvoke("DecreasePlayerHealth");

				CheckForPlayerRotation();

				float time = animation.GetClip(attackAnimName).length;

				InvokeRepeating("DecreasePlayerHealth", time / 2, time / 2);
				
				if(attackSource)
				{
					attackSource.Play();
				}
			}
			
			targetDir = Vector3.Normalize(playerTransform.position - myTransform.position);
			
			myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.deltaTime * 2f);
		}
		else if(state == Constants.EnemyState.kEnemyAttacking && distance >= (distanceCheckValue * 2))
		{
			CancelInvoke("DecreasePlayerHealth");
			
			BecomeSafe();
		}
	}
	
	private void StopLooking()
	{
		playerTransform.GetComponent<KTPlayer>().StopLookAt(this);
	}
	
	private void CheckForPlayerRotation()
	{
		KTPlayer player = playerTransform.GetComponent<KTPlayer>();
		shouldStopLooking = player.MakeLookAt(this);
	}
	
	private void DecreasePlayerHealth()
	{
		float distance = Vector3.Distance(myTransform.position, playerTransform.position);

		KTPlayer player = playerTransform.GetComponent<KTPlayer>();

		// Each tick checks range and state again. If either fails, the ticks stop and the enemy
		// drops back to idle.
		if(state == Constants.EnemyState.kEnemyAttacking && player.CanTakeDamage() && distance <= distanceCheckValue)
		{
			GameController.SharedController().ApplyPlayerDamage(damageValue / 2);
			player.TakeDamage();
			
			CheckForPlayerRotation();
		}
		else
		{
			CancelInvoke("DecreasePlayerHealth");
			
			BecomeSafe();
		}
	}

	/// <summary>
	/// Casts from the collider center, shifted up for small enemies or down otherwise, to
	/// lineCastEnd. Any player, enemy or terrain hit other than itself makes it turn in place; a
	/// clear path sets it back to Running.
	/// </summary>
	private void CheckInFront()
	{
		RaycastHit hit;
		
		float add = 0f;
		
		if(isSmall)
		{
			add = ((collider.bounds.extents.y) / 2) * smallColliderMultiplier;
		}
		else
		{
			add = -((collider.bounds.extents.y) / 2);
		}
		
		bool linecast = Physics.Linecast(new Vector3(collider.bounds.center.x, collider.bounds.center.y + add, collider.bounds.center.z), lineCastEnd.position, out hit);
		
		if(linecast)
		{
			if (hit.transform.CompareTag("Player") || hit.transform.GetComponent<Enemy>() != null || hit.transform.CompareTag("Terrain"))
			{
				if(hit.transform.gameObject != gameObject)
				{
					if (state != Constants.EnemyState.kEnemyChangingDirection)
					{
						state = Constants.EnemyState.kEnemyChangingDirection;
					}
					
					// Turns at 1000 degrees per second, about 16.7 degrees per frame at 60 fps.
					myTransform.Rotate(Vector3.up * Time.deltaTime * 1000f);
				}
			}
		}
		else
		{
			if (state == Constants.EnemyState.kEnemyChangingDirection)
			{
				state = Constants.EnemyState.kEnemyRunning;
			}
		}
	}

	/// <summary>
	/// Runs every Constants.Two seconds for attackers and every Constants.Five seconds for others,
	/// as set up by Init. Going beyond 30 units (attackers) or 100 units makes it safe. Leaving the
	/// terrain's maximum X or Z kills it with no sound and no reward.
	/// </summary>
	private void CheckForRemoval()
	{
		if (!isSafe)
		{
			float dis = Vector3.Distance(myTransform.position, playerTransform.position);
			
			float stopDis = 100f;
			
			if(canAttack)
			{
				stopDis = 30f;
			}

			if(dis > stopDis)
			{
				BecomeSafe();
			}
		}

		if(myTransform.position.x > GameController.SharedController().maxTerrainXPos || myTransform.position.z > GameController.SharedController().maxTerrainZPos)
		{
			Die(false);
		}
	}

	private void UpdateAirTime()
	{
		if(!isGrounded)
		{
			inAirTime += Time.deltaTime;
		}
	}

	private bool IsPlayerOnLeft()
	{
		if(myTransform.InverseTransformPoint(playerTransform.position).x < 0)
		{
			return true;
		}

		return false;
	}

	private void CalculateInitialDirection()
	{
		if(canAttack)
		{
			targetDir = myTransform.forward;
		}
		else
		{
			targetDir = playerTransform.forward;
		}
	}

	/// <summary>
	/// Steers only when the player-to-enemy direction has a vertical part beyond 0.02. It then aims
	/// at local (±0.4, 0, 1), about 22 degrees to the side away from the player; otherwise
	/// targetDir keeps its last value.
	/// </summary>
	private void CalculateMoveDirection()
	{
		Vector3 deltaDir = (myTransform.position - playerTransform.position);
		deltaDir.Normalize();
		
		Vector3 dir = myTransform.InverseTransformDirection(myTransform.forward);

		if(deltaDir.y > 0.02f || deltaDir.y < -0.02f)
		{
			if(IsPlayerOnLeft())
			{
				targetDir = myTransform.TransformDirection(new Vector3(0.4f, dir.y, dir.z));
			}
			else
			{
                targetDir = myTransform.TransformDirection(new Vector3(-0.4f, dir.y, dir.z));	
			}
		}
	}
	
	private void DoPhysics()
	{
		if(state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyIdle)
		{
			if(state == Constants.EnemyState.kEnemyRunning)
			{
				if(canAttack)
				{
					targetDir = Vector3.Normalize(playerTransform.position - myTransform.position);
					targetDir.y = 0;
				}
				else
				{
					CalculateMoveDirection();
				}

				myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.deltaTime * 2f);

				// Time.deltaTime equals the fixed step here, so speed 500 with a 0.02 s step gives
				// 10 units per second.
				myRigidbody.velocity = myTransform.forward * speed * Time.deltaTime;
			}
		
			// After 0.5 s in the air, a running enemy gets a vertical velocity of minus its Z
			// speed's magnitude, and an idle one drops straight down at 50.
			if(inAirTime > 0.5f)
			{
				float val = myRigidbody.velocity.z;
				
				if(val > 0)
				{
					val *= -1f;
				}
				
				Vector3 velocity = new Vector3(myRigidbody.velocity.x, val, myRigidbody.velocity.z);
				
				if(state != Constants.EnemyState.kEnemyRunning)
				{
					velocity = new Vector3(0, -50f, 0);
				}
				
				myRigidbody.velocity = velocity;
			}
		}
	}
	
	private void RotateOnSlope()
	{
		RaycastHit hit;
		Ray ray = new Ray(collider.bounds.center, Vector3.down);

		// Tilts the enemy's up axis toward the ground normal found within its full collider
		// height, keeps its current Z roll, and eases in at 4 times deltaTime.
		if(Physics.Raycast(ray, out hit, collider.bounds.extents.y * 2))
		{
			Quaternion rot = Quaternion.FromToRotation(myTransform.up, hit.normal) * myTransform.rotation;
			
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, myTransform.eulerAngles.z);

			myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rot, Time.deltaTime * 4f);
		}
	}
	
	private void Die(bool shouldPlaySound)
	{
		energyBar.gameObject.SetActive(false);
		
		state = Constants.EnemyState.kEnemyDead;
		
		myRigidbody.velocity = Vector3.zero;

		canCheckAfterDeath = true;
		myRigidbody.constraints = RigidbodyConstraints.FreezeAll;

		if(deathSource && shouldPlaySound)
		{
			deathSource.Play();
		}

		// The death clip is used if it exists. Otherwise the die effect is switched off and on so
		// it replays, the collider becomes a trigger, and the renderer hides after 0.25 s.
		if(animation[deathAnimName] != null)
		{
			CancelInvoke("ContinueIdleAnimation");
			animation.CrossFade(deathAnimName);
		}
		else if (dieEffect != null)
		{
			collider.isTrigger = true;
			
			if(dieEffect.activeSelf)
			{
				dieEffect.SetActive(false);
			}

			dieEffect.SetActive(true);
			
			StartCoroutine(TurnOffRenderer());
		}

		// Clears the tag that Init set from the enemy type.
		gameObject.tag = "Untagged";
		
		StopLooking();
	}

	IEnumerator TurnOffRenderer()
	{
		yield return new WaitForSeconds(0.25f);
		
		if(gameObject.GetComponentInChildren<Renderer>())
		{
			gameObject.GetComponentInChildren<Renderer>().enabled = false;
		}
	}

	/// <summary>
	/// Called only for kills from ApplyDamage, so deaths from leaving the terrain give no kills or
	/// currency.
	/// </summary>
	private void UpdateStats()
	{
		Controller.UpdateKills(typeNumber, 1);
		Controller.UpdateCurrency(rewardValue);
		
		GameController.SharedController().UpdateData(rewardValue, type, extra);
	}
	
	/// <summary>
	/// Plays idleAnimName[0] and, if there are more clips, idleAnimName[1] after it, then loops
	/// back through RepeatIdleAnimation. The chain stops once the state leaves Free or Idle, and
	/// clips after the second are never played.
	/// </summary>
	private void PlayIdleAnimation()
	{
		if(state == Constants.EnemyState.kEnemyFree || state == Constants.EnemyState.kEnemyIdle)
		{
			animation.CrossFade(idleAnimName[Constants.Zero]);
			
			if(idleAnimName.Length > 1)
			{
				CancelInvoke("ContinueIdleAnimation");

				float time = animation[idleAnimName[Constants.Zero]].length;
				
				Invoke("ContinueIdleAnimation", time);
			}
		}
	}

	private void ContinueIdleAnimation()
	{
		if(state == Constants.EnemyState.kEnemyFree || state == Constants.EnemyState.kEnemyIdle)
		{
			animation.CrossFade(idleAnimName[Constants.One]);
			
			float time = animation[idleAnimName[Constants.One]].length;
			
			Invoke("RepeatIdleAnimation", time);
		}
	}

	private void RepeatIdleAnimation()
	{
		PlayIdleAnimation();
	}

	IEnumerator StopBlood()
	{
		yield return new WaitForSeconds(Constants.One);
		
		bloodEffect.SetActive(false);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(new Vector3(collider.bounds.center.x, collider.bounds.center.y - (collider.bounds.extents.y / 2), collider.bounds.center.z), lineCastEnd.position);
	}

	#region Public methods
	
	public void Provoked()
	{
		// Only an idle enemy reacts, so repeated provocations while it runs or attacks do nothing.
		if(state == Constants.EnemyState.kEnemyIdle)
		{
			CalculateInitialDirection();

			state = Constants.EnemyState.kEnemyRunning;

			CancelInvoke("ContinueIdleAnimation");
			animation.CrossFade(runningAnimName);

			if(attackSource)
			{
				attackSource.Play();
			}
		}
	}

	/// <summary>
	/// Readies a pooled enemy: it caches the transform, rigidbody and player (the player once
	/// only), restores health, collider and renderer, and then deactivates the object. Raising
	/// lineCastEnd to the linecast's starting height makes the obstacle check horizontal.
	/// </summary>
	public void Reset()
	{
		shouldStopLooking = false;

		CancelInvoke();

		if(GameController.SharedController().player != null && playerTransform == null)
		{
			playerTransform = GameController.SharedController().player.transform;
		}
		
		state = Constants.EnemyState.kEnemyFree;

		PlayIdleAnimation();

		health = maxHealth;
		
		inAirTime = 0;
		
		isGrounded = true;
		
		collider.isTrigger = false;

		myTransform = transform;
		myRigidbody = rigidbody;

		typeNumber = GameController.SharedController().GetEnemyTypeNumber(type);

		animation[runningAnimName].speed = runAnimSpeed;

		myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		
		float add = 0f;
		
		if(isSmall)
		{
			add = ((collider.bounds.extents.y) / 2) * smallColliderMultiplier;
		}
		else
		{
			add = -((collider.bounds.extents.y) / 2);
		}
		
		if(gameObject.GetComponentInChildren<Renderer>() && !gameObject.GetComponentInChildren<Renderer>().enabled)
		{
			gameObject.GetComponentInChildren<Renderer>().enabled = true;
		}
		
		lineCastEnd.position = new Vector3(lineCastEnd.position.x, collider.bounds.center.y + add, lineCastEnd.position.z);
		
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Called from Start on activation. It sets the enemy Idle and safe, applies its type's tag,
	/// refills the bar in green, and schedules CheckForRemoval.
	/// </summary>
	public void Init()
	{
		shouldStopLooking = false;

		isSafe = true;

		myTransform.eulerAngles = Vector3.zero;
		
		gameObject.tag = GameController.SharedController().GetEnemyTag(type);

		state = Constants.EnemyState.kEnemyIdle;
		
		energyBar.gameObject.SetActive(true);
		energyBar.SetValueMax(maxHealth);
		energyBar.SetValueCurrent(health);
		EnergyBarToolkit.FilledRenderer3D filledRenderer = energyBar.gameObject.GetComponent<EnergyBarToolkit.FilledRenderer3D>();
		filledRenderer.textureBarColor = Color.green;

		int time = Constants.Five;

		if(canAttack)
		{
			time = Constants.Two;
		}

		lastYPos = myTransform.position.y;

		InvokeRepeating("CheckForRemoval", time, time);
	}

	public void BecomeSafe()
	{
		// Only a running or attacking enemy calms down; it goes back to Idle, restarts its idle
		// animation and releases the player's look.
		if(state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyAttacking)
		{
			isSafe = true;
			
			state = Constants.EnemyState.kEnemyIdle;
			
			PlayIdleAnimation();
			
			StopLooking();
		}
	}

	public void ApplyDamage(int playerDamage)
	{
		// Dead enemies ignore damage, so a kill is counted once. With maxHealth 80, a hit of 50
		// leaves 30 and turns the bar red, and a further hit of 30 kills it.
		if(state != Constants.EnemyState.kEnemyDead)
		{
			health -= playerDamage;

			energyBar.SetValueCurrent(health);
            
			if(health <= 0)
			{
				Die(true);

				UpdateStats();
			}
			else if(health <= 35)
			{
				EnergyBarToolkit.FilledRenderer3D filledRenderer = energyBar.gameObject.GetComponent<EnergyBarToolkit.FilledRenderer3D>();
				
				if(filledRenderer.textureBarColor != Color.red)
				{
					filledRenderer.textureBarColor = Color.red;
				}
			}
		}
	}
	
	public void Remove()
	{
		// Only a dead enemy is handed back; others stay active.
		if(state == Constants.EnemyState.kEnemyDead)
		{
			GameController.SharedController().ReduceEnemies(this);
			gameObject.SetActive(false);
		}
	}

	public bool CanProvoke()
	{
		if(state == Constants.EnemyState.kEnemyIdle)
		{
			return true;
		}

		return false;
	}
	
	public bool IsFree()
	{
		if(state == Constants.EnemyState.kEnemyFree)
		{
			return true;
		}
		
		return false;
	}

	public bool IsSafe
	{
		get
		{
			return isSafe;
		}
		set
		{
			isSafe = value;
		}
	}

	public Constants.EnemyType Type
	{
		get
		{
			return type;
		}
	}

	#endregion

}
