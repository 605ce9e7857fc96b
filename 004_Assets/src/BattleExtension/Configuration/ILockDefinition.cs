/*
 * Lock tuning: damage and attack multipliers and the number of turns its buff lasts.
 */
namespace BattleExtension.Configuration
{
	public interface ILockDefinition : IAbilityDefinition
	{
		double DamageMultiplier { get; }
		double AttackMultiplier { get; }
		int BuffExpireTurns { get; }
	}
}
