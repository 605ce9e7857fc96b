/*
 * Lightning attack tuning: an ignition chance and a flag for damage falloff.
 */
namespace BattleExtension.Configuration
{
	public interface ILightningAttackDefinition : IAbilityDefinition
	{
		double IgnitionChance { get; }
		bool DamageFalloff { get; }
	}
}
