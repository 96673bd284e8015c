using UnityEngine;

/// <summary>
/// The player's side of a fight: it turns to face one attacking enemy at a time and reacts to its
/// hits.
/// </summary>
public class KTPlayer : MonoBehaviour
{
	public AudioSource hurtSource;
	
	private Enemy lookTarget;
	
	void Update()
	{
		if(lookTarget != null)
		{
			Vector3 direction = lookTarget.transform.position - transform.position;
			direction.y = 0;
			
			transform.forward = direction;
		}
	}
	
	public bool MakeLookAt(Enemy enemy)
	{
		if(lookTarget != null && lookTarget != enemy)
		{
			return false;
		}
		
		lookTarget = enemy;
		
		return true;
	}
	
	public void StopLookAt(Enemy enemy)
	{
		if(lookTarget == enemy)
		{
			lookTarget = null;
		}
	}
	
	public bool CanTakeDamage()
	{
		return GameController.SharedController().CanInteract;
	}
	
	public void TakeDamage()
	{
		if(hurtSource)
		{
			hurtSource.Play();
		}
	}
}
