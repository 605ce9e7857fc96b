/*
 * Rush tuning: a double damage bonus and an integer movement bonus.
 */
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
	public interface IRushDefinition : IAbilityDefinition
	{
		double DamageBonus { get; }

		int MovementBonus { get; }
	}
}
