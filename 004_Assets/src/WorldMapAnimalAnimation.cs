/*
 * Randomly plays walk or special-idle animations on the object's Animator, rolling once every
 * EvaluationTime seconds for as long as the component lives.
 */
using System.Collections;
using UnityEngine;

public class WorldMapAnimalAnimation : MonoBehaviour {
	
	Animator anim;
	public float EvaluationTime = 10f;
	public float ProbabilityIdle = 5.0f;
	public float ProbabilityMove = 2.5f;
	
	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
		
		// Without an Animator no coroutine starts, so the object stays still.
		if(anim != null)
		{
			StartCoroutine(EvaluateAnimation());
		}
	}
	
	IEnumerator EvaluateAnimation()
	{
		while(true)
		{
			// A roll above 7.5 triggers a walk (about 25%), a roll above 2.5 and up to 7.5
			// triggers a special idle (about 50%), and anything lower does nothing.
			float StartNum = Random.Range(0.0f, 10.0f);
			
			if(StartNum > 7.5f)
			{
				AnimalMove();
			}
			else if(StartNum > 2.5f)
			{
			 	AnimalIdle();
			}
						
			// EvaluationTime is read on each pass, so changing it affects the next wait.
			yield return new WaitForSeconds(EvaluationTime);
		}
	}
		
	void AnimalMove()
	{
		anim.SetTrigger ("Walk");
	}
	
	void AnimalIdle()
	{
		// The random 0–1 Variation value is set before the trigger, which makes the special idle
		// vary.
		float RandVarialtion = Random.Range(0.0f, 1.0f);
		
		anim.SetFloat("Variation", RandVarialtion);
		anim.SetTrigger ("SpecialIdle");
	}
}
