/// <summary>
/// Upgrade-set precondition holding a unit level, -1 unless set.
/// </summary>
public class ParsedRegimentUpgradePreconditions
{
	public int unitLevel = -1;
}
