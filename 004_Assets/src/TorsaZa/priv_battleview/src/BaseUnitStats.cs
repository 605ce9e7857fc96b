using System;
using BattleExtension.Configuration;
using BattleLogic.Units;

namespace BattleView {
    // The stats of a unit set up in the editor; its abilities are set beside them (see EnvironmentUnitConfiguration).
    [Serializable]
    public class BaseUnitStats : IUnitStats {
        public int movement;
        public int range;
        public int stackSize;
        public int attack;
        public int hp;
        public int damageMin;
        public int damageMax;
        public int defense;
        public int resist;
        public double decimateBonus;
        public int criticalHitBonusDamage;
        public double criticalHitChance;
        public int lightningHitBonusDamageMin;
        public int lightningHitBonusDamageMax;
        public double lightningJumpChance;
        public MovementType movementType;

        public int Movement { get { return movement; } }
        public int Range { get { return range; } }
        public int StackSize { get { return stackSize; } }
        public int Attack { get { return attack; } }
        public int HP { get { return hp; } }
        public int DamageMin { get { return damageMin; } }
        public int DamageMax { get { return damageMax; } }
        public int Defense { get { return defense; } }
        public int Resist { get { return resist; } }
        public double DecimateBonus { get { return decimateBonus; } }
        public int CriticalHitBonusDamage { get { return criticalHitBonusDamage; } }
        public double CriticalHitChance { get { return criticalHitChance; } }
        public int LightningHitBonusDamageMin { get { return lightningHitBonusDamageMin; } }
        public int LightningHitBonusDamageMax { get { return lightningHitBonusDamageMax; } }
        public double LightningJumpChance { get { return lightningJumpChance; } }
        public IAbilitiesDefinition Abilities { get { return null; } }
        public MovementType MovementType { get { return movementType; } }
    }
}
