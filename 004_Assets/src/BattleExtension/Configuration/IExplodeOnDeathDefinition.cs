/*
 * Explode-on-death tuning: integer lower and upper damage values, added to the base ability
 * fields.
 */
namespace BattleExtension.Configuration
{
	public interface IExplodeOnDeathDefinition : IAbilityDefinition
	{
		int DamageMin { get; }

		int DamageMax { get; }
	}
}
