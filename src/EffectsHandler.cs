/*
 * On scene start, reads and bumps a stored counter. When the count before the bump is a multiple
 * of Constants.Five and above 1, it turns on one randomly chosen rain effect.
 */
using UnityEngine;

public class EffectsHandler : MonoBehaviour 
{
	public GameObject[] rainEffects;
	
	// Use this for initialization
	void Start () 
	{
		PlaceRain();
	}
	
	private void PlaceRain()
	{
		int rainCount = Controller.GetRainCount();
		
		Controller.SetRainCount();
		
		if(rainCount % Constants.Five == 0 && rainCount > 1)
		{
			GameObject chosenRainEffect = rainEffects[Random.Range(0, rainEffects.Length)];
			chosenRainEffect.SetActive(true);
		}
	}
}
