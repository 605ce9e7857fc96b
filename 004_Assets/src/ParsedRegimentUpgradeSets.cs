/// <summary>
/// Upgrade set definition: sort order, upgrade ids, completion bonus ids and a unit-level
/// precondition.
/// </summary>
public class ParsedRegimentUpgradeSets
{
	public string id = string.Empty;

	public int sortId;

	public string[] upgrades = new string[0];

	public string[] completionBonus = new string[0];

	public ParsedRegimentUpgradePreconditions preconditions;
}
