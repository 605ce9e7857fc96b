/*
 * Monster slayer tuning: a multiplier and a stack threshold, both typed as double.
 */
namespace BattleExtension.Configuration
{
	public interface IMonsterSlayerDefinition : IAbilityDefinition
	{
		double Multiplier { get; }
		double StackThreshold { get; }
	}
}
