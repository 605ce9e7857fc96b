/// <summary>
/// A regiment upgrade state: every stateful regiment field plus a source set and index id, created
/// and finished times defaulting to -1, and an upgrade id.
/// </summary>
public class ParsedRegimentUpgradeStateSource
{
	public string setId = string.Empty;

	public string setIndexId = string.Empty;
}
public class ParsedRegimentUpgradeState : ParsedStatefulRegiment
{
	public ParsedRegimentUpgradeStateSource source;

	public int finishedAt = -1;

	public int createdAt = -1;

	public string upgradeId = string.Empty;
}
