/*
 * Collects fire damage owed to units and applies it in one pass. Each unit keeps only its largest
 * pending hit. ApplyDamages deals those hits and, when a dispatcher is attached, reports each one;
 * Clear empties the schedule. HeroBattleState.NextPlayer calls ApplyDamages and then Clear at each
 * change of turn.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Units;

namespace BattleLogic
{
    /// <summary>
    /// Pairs a damage total with the parts that make it up; both are set at construction and not
    /// changed afterwards.
    /// </summary>
    public class FireDamageInformation
    {
        private int totalDamage;
        private IEnumerable<DamagePart> bonuses;

        public int TotalDamage {
            get {
                return totalDamage;
            }
        }

        public IEnumerable<DamagePart> DamageParts {
            get {
                return bonuses;
            }
        }

        public FireDamageInformation (int damage, IEnumerable<DamagePart> bonuses)
        {
            this.totalDamage = damage;
            this.bonuses = bonuses;
        }
    }

    [Serializable]
    public class DamageOnUnitScheduler
    {
        private Dictionary<BaseUnit, FireDamageInformation> damages;
        public GameStateEventDispatcher EventDispatcher;

        public DamageOnUnitScheduler(GameStateEventDispatcher eventDispatcher = null)
        {
            damages = new Dictionary<BaseUnit, FireDamageInformation> ();
            EventDispatcher = eventDispatcher;
        }

        public void AddDamageToTile (BaseUnit unit, FireDamageInformation newDamageInfo)
        {
            FireDamageInformation currentDamageInfo = null;
            damages.TryGetValue (unit, out currentDamageInfo);
            // A larger hit replaces a smaller one and a tie keeps the earlier entry: scheduling 5
            // then 3 keeps 5, and scheduling 3 then 5 also ends with 5.
            if (currentDamageInfo == null || currentDamageInfo.TotalDamage < newDamageInfo.TotalDamage) {
                damages [unit] = newDamageInfo;
            }
        }
        /*
         * Triggers the application of fire damages to all the tiles it has damage registered and to the unit in that tile
         */
        public void ApplyDamages ()
        {
            foreach (var entry in damages) {
                var unit = entry.Key;
                var hpBefore = unit.HP;
                unit.TakeDamage (entry.Value.TotalDamage);
                if (EventDispatcher != null)
                {
                    var theUnitIsDead = unit.DamageSystem.IsDead();
                    // The event reports the full total, while the added Capped part holds the HP
                    // actually lost: 8 damage on a unit with 5 HP gives a Capped part of 5.
                    var cappedDamage = Math.Min(entry.Value.TotalDamage, hpBefore);
                    var parts = entry.Value.DamageParts.Concat(new[] { new DamagePart(DamagePartType.Capped, cappedDamage) });
                    var damageEvent = new FireDamageReceivedEvent(unit, entry.Value.TotalDamage, theUnitIsDead, parts);
                    EventDispatcher.EmitEvent(damageEvent);

                }
            }
        }

        public void Clear ()
        {
            damages.Clear ();
        }
    }
}
