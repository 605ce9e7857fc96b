using System;

// Which particle to show at which of a character's particle pivots.
[Serializable]
public class ParticlePivotInformationBundle
{
    /// <summary>
    /// Public fields so that Unity serializes them; the read-only properties are for code.
    /// </summary>
    public string _ParticleName;
    public int _PivotPoint;

    public string particleName { get { return _ParticleName; } }
    public int pivotPoint { get { return _PivotPoint; } }
}
