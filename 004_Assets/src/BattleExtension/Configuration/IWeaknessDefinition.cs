/*
 * Weakness tuning: damage factors for the initial and later attacks, plus buff expiry turns.
 */
namespace BattleExtension.Configuration
{
	public interface IWeaknessDefinition : IAbilityDefinition
	{
		double InitialAttackDamageFactor { get; }
		double OtherAttacksDamageFactor { get; }
		int BuffExpireTurns { get; }
	}
}
