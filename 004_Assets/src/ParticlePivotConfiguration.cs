using System.Collections.Generic;
using UnityEngine;

// Set on an animation event's object: the particles that the event shows.
public class ParticlePivotConfiguration : MonoBehaviour
{
    /// <summary>
    /// Public so that Unity serializes it and shows it in the inspector.
    /// </summary>
    public List<ParticlePivotInformationBundle> _ParticleInfoBundles;
}
