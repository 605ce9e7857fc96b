/*
 * Slam tuning: a damage factor and an integer range around the target.
 */
namespace BattleExtension.Configuration
{
	public interface ISlamDefinition : IAbilityDefinition
	{
		double DamageFactor { get; }
		int RangeAroundTarget { get; }
	}
}
