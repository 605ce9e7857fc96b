/*
 * Shows and hides a unit's particle effects by type. Awake turns the inspector list into a
 * type-to-prefab map. ShowParticleEffect loads a NormalParticle by the prefab's name at a pivot
 * and records it as active, so each type has at most one live effect. HideParticleEffect removes
 * and destroys that effect.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using UnityEngine;

[Serializable]
public class ParticleTypePrefabTuple {
    public ParticleEffectType Type;
    public GameObject Prefab;

    public ParticleTypePrefabTuple(ParticleEffectType type, GameObject prefab) {
        Type = type;
        Prefab = prefab;
    }
}

public class ParticleFXUnitController : MonoBehaviour {
    public List<ParticleTypePrefabTuple> Particles;

    private Dictionary<ParticleEffectType, GameObject> particlesDict;
    private Dictionary<ParticleEffectType, NormalParticle> activeParticles;

    private void Awake() {
        particlesDict = Particles.ToDictionary(tuple => tuple.Type, tuple => tuple.Prefab);
        activeParticles = new Dictionary<ParticleEffectType, NormalParticle>();
    }

    private Transform GetPivot(int index) {
        Transform pivot = null;

        // An index of -1 means the unit itself. Any other index is looked up on the
        // CharacterParticlesPivots component.
        if (index == -1) {
            pivot = gameObject.transform;
        } else {
            var pivotReference = GetComponent<CharacterParticlesPivots>();
            if (pivotReference != null) {
                pivot = pivotReference.GetPivotPoint(index).transform;
            }
        }

        return pivot;
    }

    public void ShowParticleEffect(ParticleEffectType type, TimerController timer, int pivot = -1) {
        GameObject particle = null;
        particlesDict.TryGetValue(type, out particle);

        // A type that is already showing is ignored. The prefab's name is used as the load path,
        // not the prefab itself.
        if (particle != null && !string.IsNullOrEmpty(particle.name) && !activeParticles.ContainsKey(type)) {
            var target = GetPivot(pivot);
            // Without a pivot, nothing is loaded or recorded, so a later show can try again.
            if (target != null) {
                NormalParticle particleData = new NormalParticle(particle.name, timer);
                particleData.Load(target, true);
                activeParticles[type] = particleData;
            }
        }
    }

    public void HideParticleEffect(ParticleEffectType type) {
        NormalParticle particle = null;
        activeParticles.TryGetValue(type, out particle);

        if (particle != null) {
            // Removing the entry before destroying it lets the same type be shown again.
            activeParticles.Remove(type);
            particle.Destroy();
        }
    }
}
