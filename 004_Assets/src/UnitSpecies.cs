/// <summary>
/// A regiment's species, by the number the configuration gives it (the numbers of SpecieTypes).
/// </summary>
public enum UnitSpecies
{
}
