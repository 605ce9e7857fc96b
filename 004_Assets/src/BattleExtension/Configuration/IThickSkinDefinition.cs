/*
 * Thick skin tuning, adding one damage bonus to the base ability fields.
 */
namespace BattleExtension.Configuration
{
	public interface IThickSkinDefinition : IAbilityDefinition
	{
		double DamageBonus { get; }
	}
}
