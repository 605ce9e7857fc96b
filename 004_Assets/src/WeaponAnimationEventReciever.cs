/*
 * Unity animation events call methods by name on the animated object's components. Every handler
 * here has an empty body, covering sound, particle, hit and animation-end events, so any of these
 * events sent to this object is received and does nothing.
 */
using UnityEngine;


public class WeaponAnimationEventReciever : MonoBehaviour 
{
	public void SetHitParticleEvent ()
	{
		
	}
	
	public void OnAnimationEndEvent ()
	{
		
	}
	
	public void OnAttackStartEvent ()
	{
		
	}
	
	public void OnHitEvent ()
	{
		
	}
	
	public void OnInteractAnimationEndEvent ()
	{
		
	}

	/// <summary>
	/// The GameObject parameter matches the signature that ModelParticleSpawner uses for the same
	/// event names.
	/// </summary>
	public void OnTrailStart (GameObject configObject)
	{}

	public void OnTrailEnd (GameObject configObject)
	{}

	public void OnSpawnParticleEvent (GameObject configObject)
	{}

	public void OnSpawnMissileParticleEvent (GameObject configObject)
	{}

	public void UnitAttackSnd ()
	{}

	public void UnitCheerSnd ()
	{}

	public void UnitDieShoutSnd ()
	{}

	public void UnitAttackCritSnd ()
	{}

	public void UnitGetHitSnd ()
	{}

	public void UnitGetHitCriticalSnd ()
	{}

	public void UnitAB01Snd ()
	{}

	public void UnitAB01CritSnd ()
	{}

	public void UnitMoveSnd ()
	{}

	public void UnitCollapseSnd ()
	{}

	public void ResetMove ()
	{}

	public void ResetAudioSource ()
	{}

	public void UnitSelectedSnd ()
	{}

	public void SetDeathFXTrigger ()
	{}

	public void OnHitAnimationEndEvent ()
	{}

	public void OnBlockAnimationEndEvent ()
	{}

	public void OnDieShoutAnimationEvent ()
	{}
}
