/*
 * Counter shock tuning; inheriting IEvasionDefinition also gives it DamageBonus alongside
 * CountersPerTurn.
 */
namespace BattleExtension.Configuration
{
	public interface ICounterShockDefinition : IAbilityDefinition, IEvasionDefinition
	{
		int CountersPerTurn { get; }
	}
}
