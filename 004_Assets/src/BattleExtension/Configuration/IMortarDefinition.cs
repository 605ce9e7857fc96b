/*
 * Mortar tuning: hit counts and damage factors for close and far targets, plus reload turns.
 */
namespace BattleExtension.Configuration
{
	public interface IMortarDefinition : IAbilityDefinition
	{
		int CloseHits { get; }
		int FarHits { get; }
		double CloseFactor { get; }
		double FarFactor { get; }
		int ReloadTurns { get; }
	}
}
