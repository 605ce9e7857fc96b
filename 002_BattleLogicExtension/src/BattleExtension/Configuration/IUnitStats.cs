/*
 * Read-only combat values for a unit: movement, range, stack size, attack, hit points, damage
 * bounds, defense, resistance, critical and decimate bonuses, and its abilities.
 */
using System.Collections.Generic;

using BattleExtension.Enumerations;

using Lump;


namespace BattleExtension.Configuration
{
public interface IUnitStats
{
    int Movement { get; }
    int  Range { get; }
    int StackSize { get; }
    int  Attack { get; }
    int  HP { get; }
    int DamageMin { get; }
    int DamageMax { get; }
    int  Defense { get; }
    int  Resist { get; }
    double DecimateBonus { get; }
    int CriticalHitBonusDamage { get; }
    double CriticalHitChance { get; }
    IEnumerable<AbilityTypes> Abilities { get; }
}
}
