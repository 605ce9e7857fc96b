/*
 * Blood frenzy tuning: an HP threshold value and a damage bonus, added to the base ability fields.
 */
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
	public interface IBloodFrenzyDefinition : IAbilityDefinition
	{
		double ActivateIfBelowHP { get; }
		double DamageBonus { get; }
	}
}
