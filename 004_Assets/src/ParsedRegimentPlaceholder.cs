/// <summary>
/// Placeholder regiment entry; species is nullable, while baseClass is a plain enum and always
/// holds a value.
/// </summary>
public class ParsedRegimentPlaceholder
{
	public string id;

	public bool? placeholder;

	public UnitSpecies? species;

	public UnitType baseClass;

	public int? artHeadId;

	public string[] possibleAbilities;

	public int sortId;
}
