/*
 * Devious strike tuning: overriding factors for crit and lightning jump chance, and an integer
 * minimum HP lost.
 */
namespace BattleExtension.Configuration
{
	public interface IDeviousStrikeDefinition : IAbilityDefinition
	{
		double CritChanceOverwriteFactor { get; }
		double LightningJumpChanceOverwriteFactor { get; }
		int MinHPLost { get; }
	}
}
