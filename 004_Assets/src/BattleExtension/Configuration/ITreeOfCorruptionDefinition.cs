/*
 * Tree of corruption tuning: damage multiplier, tree expiry turns, tree HP and cast range.
 */
namespace BattleExtension.Configuration
{
	public interface ITreeOfCorruptionDefinition : IAbilityDefinition
	{
		double DamageMultiplier { get; }
		int TreeExpireTurns { get; }
		int TreeHP { get; }
		int CastRange { get; }
	}
}
