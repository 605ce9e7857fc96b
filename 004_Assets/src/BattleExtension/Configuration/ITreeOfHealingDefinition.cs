/*
 * Tree of healing tuning: heal multiplier, tree expiry turns, tree HP and cast range.
 */
namespace BattleExtension.Configuration
{
	public interface ITreeOfHealingDefinition : IAbilityDefinition
	{
		double HealMultiplier { get; }
		int TreeExpireTurns { get; }
		int TreeHP { get; }
		int CastRange { get; }
	}
}
