using BattleLogic.Units;
using System.Collections.Generic;
using HeroLinq;

namespace BattleLogic
{
    /// <summary>
    /// An unit attacked event. It is generated upon an attack of an unit to another one
    /// </summary>
    public class UnitAttackedEvent : IGameStateEvent
    {
        public BaseUnit Attacker;
        /// <summary>
        /// The Target
        /// </summary>
        public BaseUnit Defender;

        /// <summary>
        /// The actual damage done. For more information, please visit the damageparts
        /// </summary>
        public int Damage;

        /// <summary>
        /// The damage type used
        /// </summary>
        public DamageType Type;

        /// <summary>
        /// Is true if target died in this attack
        /// </summary>
        public bool DefenderDied;


        /// <summary>
        /// This list describes the damage types. Its sum should resemble the damage.
        /// </summary>
        public IEnumerable<DamagePart> DamageParts;

        /// <summary>
        /// Healing or other postprocessing, e. g. "if (critical) damage = damage * 2";
        /// </summary>
        public IEnumerable<DamageMultiplier> PostMultipliers;

        public UnitAttackedEvent(BaseUnit attacker, BaseUnit defender, int damage, DamageType type, bool defenderDied)
        {
            this.Attacker = attacker;
            this.Defender = defender;
            this.Damage = damage;
            this.DefenderDied = defenderDied;
            this.Type = type;
        }

        /// <summary>
        /// DamageParts must be assigned before any of these properties is read, since the
        /// constructor leaves it unset. A part type that is missing reads as the default
        /// DamagePart, whose Amount is 0.
        /// </summary>
        public int BaseDamage
        {
            get {
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Base).Amount;
            }
        }

        public int CritDamage
        {
            get
            {
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Critical).Amount;
            }
        }

        public int LightningDamage
        {
            get
            {
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Lightning).Amount;
            }
        }

        public int CappedDamage
        {
            get
            {
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Capped).Amount;
            }
        }

        public bool Critical
        {
            get
            {
                // A critical part whose Amount is 0 counts as not critical.
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Critical).Amount != 0;
            }
        }

        public bool IsLightning
        {
            get
            {
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Lightning).Amount != 0;
            }
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
