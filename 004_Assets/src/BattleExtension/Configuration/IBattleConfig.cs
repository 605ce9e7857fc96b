/*
 * Read-only tuning for a battle: terrain modifiers, effectiveness factors and bounds, per-player
 * unit limits and ability records.
 */
namespace BattleExtension.Configuration
{
	public interface IBattleConfig
	{
		double ForestDamageReduction { get; }

		double VillageHealBonus { get; }

		double TileHighGroundBonus { get; }

		double TileLowGroundBonus { get; }

		double SwampDamageFactor { get; }

		double EffectivenessAttackFactor { get; }

		double EffectivenessDefenseFactor { get; }

		double EffectivenessMin { get; }

		double EffectivenessMax { get; }

		double DecimateFactor { get; }

		int MinUnitsToBringByPlayer { get; }

		int MaxUnitsToBringByPlayer { get; }

		/// <summary>
		/// Same type as IUnitStats.Abilities, so global and per-unit ability data look alike.
		/// </summary>
		IAbilitiesDefinition AbilitiesConfig { get; }
	}
}
