/// <summary>
/// Effects of an upgrade: stack size increase, stat block, resource and recovery bonuses, bonus
/// factor, resource type and ability id.
/// </summary>
public class ParsedRegimentUpgradeDetails
{
	public int stackSizeIncrease;

	public ParsedRegimentTemplateStats stats;

	public double resourceBonus;

	public double recoveryBonus;

	public double bonusFactor;

	public string resourceType;

	public string abilityId = string.Empty;
}
