/*
 * Evasion tuning with one DamageBonus; counter shock definitions inherit it as well.
 */
namespace BattleExtension.Configuration
{
	public interface IEvasionDefinition : IAbilityDefinition
	{
		double DamageBonus { get; }
	}
}
