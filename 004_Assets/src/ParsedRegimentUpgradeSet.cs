/// <summary>
/// A regiment upgrade set's parsed state: a state string and its upgrades, both empty by default.
/// </summary>
public class ParsedRegimentUpgradeSet
{
	public string state = string.Empty;

	public ParsedRegimentUpgradeSetItem[] upgrades = new ParsedRegimentUpgradeSetItem[0];
}
