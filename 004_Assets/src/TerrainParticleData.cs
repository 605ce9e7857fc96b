/*
 * Holds particle spawn settings (minimum and maximum time, a chance, and particle names) in public
 * fields with read-only accessors. SetData narrows the double inputs to float.
 */
using UnityEngine;

public class TerrainParticleData : MonoBehaviour {

    public float _minTime;
    public float _maxTime;
    public float _chance;
    public string[] _particles;

    public float _MinTime { get { return _minTime; } }
    public float _MaxTime { get { return _maxTime; } }
    public float _Chance { get { return _chance; } }   
    public string[] _Particles { get { return _particles; } }

    public void SetData(double minTime, double maxTime, string[] particles, double chance)
    {
        _minTime = (float)minTime;
        _maxTime = (float)maxTime;
        _chance = (float)chance;
        _particles = particles;
    }
}
