using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Receives animation events and spawns particles at the model's pivot points, as listed in the
/// ParticlePivotConfiguration on the event's object.
/// </summary>
public class ModelParticleSpawner : MonoBehaviour
{
	CharacterParticlesPivots pivotPoints;

	private enum ParticleType
	{
		Missile,
		Trail,
		Particle
	}
	
	Dictionary<string,GameObject> trails = new Dictionary<string, GameObject> ();
	
	private void Start ()
	{
		// Pivots are looked up once here; the particle events need Start to have run first.
		this.pivotPoints = base.GetComponentInChildren<CharacterParticlesPivots> ();
	}

	/// <summary>
	/// Creates a trail on the selected pivot points.
	/// </summary>
	public void OnTrailStart (GameObject configObject)
	{
		// Each trail is stored under its instance name, which ParticleConfigHash builds from
		// pivot, particle name and type.
		foreach (var trail in CreateParticleForType(ParticleType.Trail, configObject))
		{
			if (!trails.ContainsKey(trail.name))
			{
				// When the same pivot and particle are started twice, the second instance is only
				// warned about and stays untracked, so OnTrailEnd never destroys it.
				trails.Add(trail.name, trail);
			}
			else
			{
				Debug.LogWarning("The particle with name \"" + trail.name + "\" already exists and was not destroyed yet.");
			}
		}
	}
	
	/// <summary>
	/// Stops the trail.
	/// </summary>
	public void OnTrailEnd (GameObject configObject)
	{
		var config = configObject.GetComponent<ParticlePivotConfiguration>();
		
		foreach (var infoBundle in config._ParticleInfoBundles)
		{
			// Rebuilds the same key as at start, so ending needs a config with the same bundles.
			string hashKey = ParticleConfigHash(ParticleType.Trail, infoBundle);
			
			if (trails.ContainsKey(hashKey))
			{
				Destroy(trails[hashKey]);
				trails.Remove(hashKey);
			}
			else
			{
				Debug.LogError("The trail you want to end was not started :(");
			}
		}
	}
	
	/// <summary>
	/// Spawns a particle once.
	/// </summary>
	public void OnSpawnParticleEvent (GameObject configObject)
	{
		foreach (var particle in CreateParticleForType(ParticleType.Particle, configObject))
		{
			// The prefab needs a ParticleSystem on its root; it lives for that system's duration.
			float particleDuration = particle.GetComponent<ParticleSystem>().duration;
			
			DestroyAfterTime(particle, particleDuration);
		}
	}
	
	/// <summary>
	/// Spawns a missile particle once and destroys it after 5 seconds.
	/// </summary>
	public void OnSpawnMissileParticleEvent (GameObject configObject)
	{
		foreach (var missile in CreateParticleForType(ParticleType.Missile, configObject))
		{
			// Detached from the pivot so the missile no longer moves with the model.
			missile.transform.parent = null;
			
			float missileDuration = 5f;
			
			DestroyAfterTime(missile, missileDuration);
		}
	}

	/// <summary>
	/// This is an iterator, so a particle exists only once the caller's foreach reaches it. Calling
	/// it without enumerating spawns nothing.
	/// </summary>
	IEnumerable<GameObject> CreateParticleForType(ParticleType type, GameObject configObject)
	{
		var config = configObject.GetComponent<ParticlePivotConfiguration>();
		if (config == null)
		{
			DebugLog.Error("There is no config on the linked GameObject {0}", NGUITools.GetHierarchy(configObject));
			// A missing config is logged and yields no particles.
			yield break;
		}
		foreach (var particleInfoBundle in config._ParticleInfoBundles)
		{
			//enriches path and name of particle instance with specific config-information
			int pivotIndex = particleInfoBundle._PivotPoint;
			string particleName = particleInfoBundle._ParticleName;
			GameObject pivotPoint = this.pivotPoints.GetPivotPoint(pivotIndex);
			string particlePath = string.Empty;

			switch(type)
			{
			case ParticleType.Missile:
				particlePath = string.Format("Particle/Prefabs/Missiles/{0}", particleName);
				break;
			case ParticleType.Trail:
				particlePath = string.Format("Particle/Prefabs/Trails/{0}", particleName);
				break;
			case ParticleType.Particle:
				particlePath = string.Format("Particle/Prefabs/Particles/{0}", particleName);
				break;
			default:
				Debug.LogError("There is no path defined for particles of type \"" + type + "\"");
				break;
			}
			
			//instantiates particle
			GameObject partikelInstance = InstantiateAtPosition(particlePath, pivotPoint.transform);
			
			//applys unique name to attach to this instance when asked later to destroy particle again
			partikelInstance.name = ParticleConfigHash(type, particleInfoBundle);

			yield return partikelInstance;
		}
	}

	/// <summary>
	/// Empty receivers for animation events; Unity reports an error when an event finds no matching
	/// method.
	/// </summary>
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
	/// Generates a hash that identifies the exact particle config/instance.
	/// </summary>
	/// <returns>The particle config hash.</returns>
	string ParticleConfigHash (ParticleType type, ParticlePivotInformationBundle infoBundle)
	{
		// There is no separator: pivot 2, particle "Fire" and Trail give "2FireTrail".
		return string.Format("{0}{1}{2}", infoBundle._PivotPoint, infoBundle._ParticleName, type); 
	}

	/// <summary>
	/// Instantiates an object and sets transform at position of a pivotpoint.
	/// </summary>
	/// <returns>The instantiated object.</returns>
	/// <param name="resourcePath">Resource path.</param>
	/// <param name="parent">Pivot point transform.</param>
	GameObject InstantiateAtPosition (string resourcePath, Transform parent)
	{
		GameObject instance = Instantiate(ResourcesManager.Instance.Load(resourcePath)) as GameObject;
		instance.transform.parent = parent;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		// Copies the pivot's own local rotation instead of resetting to identity.
		instance.transform.localRotation = parent.localRotation;
		return instance;
	}

	void DestroyAfterTime (GameObject particle, float time)
	{
		//destroys objects
		DestroyAfterTime component = particle.AddComponent<DestroyAfterTime>();
		// The component destroys the particle once Seconds have passed.
		component.Seconds = time;
	}
}
