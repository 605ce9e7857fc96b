using System;
using BattleExtension.Configuration;
using BattleLogic.Units;

namespace BattleView {
    // The stats of a unit set up in the editor (an environment unit); its abilities come from its own configuration.
    [Serializable]
    public class BaseUnitStats : IUnitStats {
        public int Movement { get; set; }
        public int Range { get; set; }
        public int StackSize { get; set; }
        public int Attack { get; set; }
        public int HP { get; set; }
        public int DamageMin { get; set; }
        public int DamageMax { get; set; }
        public int Defense { get; set; }
        public int Resist { get; set; }
        public double DecimateBonus { get; set; }
        public int CriticalHitBonusDamage { get; set; }
        public double CriticalHitChance { get; set; }
        /// <summary>
        /// Lightning bonus damage is a min/max pair, like DamageMin and DamageMax.
        /// </summary>
        public int LightningHitBonusDamageMin { get; set; }
        public int LightningHitBonusDamageMax { get; set; }
        public double LightningJumpChance { get; set; }
        /// <summary>
        /// Abilities and MovementType come from the unit's configuration, not from the numeric
        /// stats above.
        /// </summary>
        public IAbilitiesDefinition Abilities { get; set; }
        public MovementType MovementType { get; set; }
    }
}
