/*
 * Crippling shot tuning: a base damage multiplier and how many turns its buff lasts.
 */
namespace BattleExtension.Configuration
{
	public interface ICripplingShotDefinition : IAbilityDefinition
	{
		double BaseDamageMultiplier { get; }

		int BuffExpireTurns { get; }
	}
}
