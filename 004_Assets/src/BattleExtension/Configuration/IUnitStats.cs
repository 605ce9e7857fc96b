/*
 * Read-only combat stats of one unit: movement and range, stack size, attack, HP, damage range,
 * defenses, decimate, critical and lightning modifiers, ability records and movement type.
 */
using BattleLogic.Units;

namespace BattleExtension.Configuration
{
	public interface IUnitStats
	{
		int Movement { get; }
		int Range { get; }

		int StackSize { get; }

		int Attack { get; }
		int HP { get; }
		int DamageMin { get; }
		int DamageMax { get; }

		int Defense { get; }
		int Resist { get; }

		double DecimateBonus { get; }

		int CriticalHitBonusDamage { get; }
		double CriticalHitChance { get; }

		int LightningHitBonusDamageMin { get; }
		int LightningHitBonusDamageMax { get; }
		double LightningJumpChance { get; }
		IAbilitiesDefinition Abilities { get; }
		MovementType MovementType { get; }
	}
}
