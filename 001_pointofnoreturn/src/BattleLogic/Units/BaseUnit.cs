/*
 * Combat unit that holds stats and a DamageSystem. It computes physical or magical damage against
 * another unit's DamageSystem, adds damage parts from the attacker's tile, applies the total and
 * emits a UnitAttackedEvent. Predictions take the same tile-part route without changing any state.
 * The board and move hooks from TileObject are extended to fire per-unit event handlers. A death
 * removes the unit from the board and from its owner before the death handlers run.
 */
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using HeroLinq;
using System;
using System.Collections.Generic;

namespace BattleLogic.Units
{
    [Serializable]
    public class BaseUnit : MovableUnit, IAttackable, IAttacker, INameable
    {
        /// <summary>
        /// Public handler fields that other code subscribes to. Each is triggered with this unit
        /// after the matching base hook runs.
        /// </summary>
        public EventHandler<BaseUnit> OnBeforeMoveEventHandler = new EventHandler<BaseUnit>();
        public EventHandler<BaseUnit> OnAfterMoveEventHandler = new EventHandler<BaseUnit>();
        public EventHandler<BaseUnit> OnDeathEventHandler = new EventHandler<BaseUnit>();
        public EventHandler<BaseUnit> OnAddToBoardEventHandler = new EventHandler<BaseUnit>();
        public EventHandler<BaseUnit> OnRemoveFromBoardEventHandler = new EventHandler<BaseUnit>();

        public BaseUnit(BaseHeroPlayer owner, ITile tile, Board board, int movementRange, int hp, int attack, IList<IAbility> abilities, GameStateEventDispatcher eventDispatcher = null)
            : base(owner, tile, board, movementRange, eventDispatcher)
        {
            // Flat stats: minimum and maximum damage both equal attack, and Attack, Defense and
            // Resist are all 1. The DamageSystem uses a DetRNG seeded with 0.
            var stats = Stats.Zero();
            
            stats.HP = hp;
            stats.DamageMin = attack;
            stats.DamageMax = attack;
            stats.Attack = 1;
            stats.Defense = 1;
            stats.Resist = 1;
            
            UnitStats = stats;
            DamageSystem = new DamageSystem(stats, 1, new DetRNG(0));
            Name = NameGenerator.GenerateName(this);
            Abilities = abilities;
        }
        
        public BaseUnit(BaseHeroPlayer owner, ITile tile, Board board, int movementRange, DamageSystem damageSystem, GameStateEventDispatcher eventDispatcher = null)
            : base(owner, tile, board, movementRange, eventDispatcher)
        {
            // "as" yields null when the system's stats are not a Stats. In this constructor the
            // abilities start empty.
            UnitStats = damageSystem.UnitStats as Stats;
            DamageSystem = damageSystem;
            Name = NameGenerator.GenerateName(this);
            Abilities = new List<IAbility>();
        }
        
        public string Name { get; set; }
        
        public DamageSystem DamageSystem { get; set; }
        
        public Stats UnitStats { get; set; }
        
        /// <summary>
        /// Write-only; one value sets both ends of the damage range, giving fixed damage.
        /// </summary>
        public int Power
        {
            set
            {
                UnitStats.DamageMin = value;
                UnitStats.DamageMax = value;
            }
        }
        
        public int HP
        {
            get
            {
                return DamageSystem.HP();
            }
        }
        
        public IList<IAbility> Abilities { get; set; }
        
        public IEnumerable<INonCastable> NonCastableAbilities
        {
            get { return Abilities.OfType<INonCastable>(); } 
        }
        
        public override void OnAddToBoard()
        {
            base.OnAddToBoard();
            OnAddToBoardEventHandler.Trigger(this);
        }
        
        public override void OnRemoveFromBoard()
        {
            base.OnRemoveFromBoard();
            OnRemoveFromBoardEventHandler.Trigger(this);
        }
        
        public override void OnBeforeMove()
        {
            base.OnBeforeMove();
            OnBeforeMoveEventHandler.Trigger(this);
        }
        
        public override void OnAfterMove()
        {
            base.OnAfterMove();
            OnAfterMoveEventHandler.Trigger(this);
        }

        /// <summary>
        /// The unit dies as soon as its DamageSystem reports dead after this hit.
        /// </summary>
        public void TakeDamage(int damage)
        {
            DamageSystem.DealDamage(damage);
            
            if (DamageSystem.IsDead())
            {
                Die();
            }
        }

        void DispatchAttackEvent(BaseUnit defender, int totalDamage, DamageType type, IEnumerable<DamagePart> bonuses, DamageSystem damageSystem = null)
        {
            if (EventDispatcher != null)
            {
                if (damageSystem == null)
                    damageSystem = DamageSystem;

                // The critical flag is read from the system that computed the damage, which may be
                // the modified copy instead of the unit's own.
                var wasCritical = damageSystem.WasCritical;
                // This is read after the damage was taken, so it tells whether this hit killed.
                var wasKill = defender.DamageSystem.IsDead();
                
                var attackedEvent = new UnitAttackedEvent(this, defender, totalDamage, type, wasCritical, wasKill);
                attackedEvent.DamageParts = bonuses.Concat(damageSystem.DamageParts);
                
                EventDispatcher.EmitEvent(attackedEvent);
            }
        }
        
        public void MagicalAttack(BaseUnit defender, double damageBonus = 0, double preMultiplier = 1, Func<IStats, IStats> modifier = null)
        {
            var damageSystem = modifier == null ? DamageSystem : DamageSystem.WithModifiedStats(modifier);
            // The cast truncates after the pre-multiplier is applied: a base of 7 with 1.5 gives
            // 10.5, which becomes 10.
            var damage = (int)(damageSystem.MagicalDamageAgainst(defender.DamageSystem) * preMultiplier);

            DealDamageTo(defender, damage, damageBonus, DamageType.Magical, damageSystem);
        }
        
        public void Attack(BaseUnit defender, double damageBonus = 0, Func<IStats, IStats> modifier = null)
        {
            var damageSystem = modifier == null ? DamageSystem : DamageSystem.WithModifiedStats(modifier);
            var damage = damageSystem.PhysicalDamageAgainst(defender.DamageSystem);
            DealDamageTo(defender, damage, damageBonus, DamageType.Physical, damageSystem);
        }

        void DealDamageTo(BaseUnit defender, int damage, double damageBonus, DamageType type, DamageSystem damageSystem = null)
        {
            // Tile parts depend on the attacker's tile, the defender's tile, the base damage and
            // the bonus. Their amounts are added to the base.
            IEnumerable<DamagePart> terrainBonuses = CurrentTile.DamageParts(defender.CurrentTile, damage, damageBonus);

            int totalDamage = damage + terrainBonuses.Select(x => x.Amount).Sum();
            // HP is captured before the damage, so the capped part records the damage that was
            // actually absorbed.
            int defenderHP = defender.HP;
            
            defender.TakeDamage(totalDamage);

            // 12 total against 5 HP gives a capped part of 5; 3 against 5 HP gives 3.
            int bonus = Math.Min(totalDamage, defenderHP);
            
            terrainBonuses = terrainBonuses.Concat(new DamagePart[] { new DamagePart(DamagePartType.Capped, bonus) });

            DispatchAttackEvent(defender, totalDamage, type, terrainBonuses, damageSystem);
        }

        public DamagePrediction TerrainDamagePrediction(DamagePrediction prediction, BaseUnit defender, ITile attackerTile, ITile defenderTile, double damageBonus)
        {
            // Parts are computed separately for the minimum and the maximum, because they take the
            // base amount as input. A given defenderTile lets a tile other than the defender's
            // current one be evaluated.
            var serie = attackerTile.DamageParts(defenderTile ?? defender.CurrentTile, prediction.Min, damageBonus);
            var serieMax = attackerTile.DamageParts(defenderTile ?? defender.CurrentTile, prediction.Max, damageBonus);
            var navieResults = serie.Select(x => x.Amount).Sum();
            var navieResultsMax = serieMax.Select(x => x.Amount).Sum();

            prediction.Min = prediction.Min + navieResults;
            prediction.Max = prediction.Max + navieResultsMax;
            
            return prediction;
        }

        public DamagePrediction PhysicalDamagePrediction(BaseUnit defender, ITile attackerTile, ITile defenderTile = null, double damageBonus = 0, Func<IStats, IStats> modifier = null)
        {
            var damageSystem = modifier == null ? DamageSystem : DamageSystem.WithModifiedStats(modifier);
            var prediction = damageSystem.PhysicalDamagePrediction(defender.DamageSystem);
            
            return TerrainDamagePrediction(prediction, defender, attackerTile, defenderTile ?? defender.CurrentTile, damageBonus);
        }
        
        public DamagePrediction MagicalDamagePrediction(BaseUnit defender, ITile attackerTile, ITile defenderTile = null, double damageBonus = 0, double damagePreMultiplier = 1)
        {
            var prediction = DamageSystem.MagicalDamagePrediction(defender.DamageSystem);
            
            // The range is floored after scaling: a minimum of 4 and a maximum of 6 with 1.5 give
            // 6 and 9, before the tile parts are added.
            prediction.Max = (int)Math.Floor(prediction.Max * damagePreMultiplier);
            prediction.Min = (int)Math.Floor(prediction.Min * damagePreMultiplier);

            var result = TerrainDamagePrediction(prediction, defender, attackerTile, defenderTile ?? defender.CurrentTile, damageBonus);
            
            return result;
        }

        void Die()
        {
            // Removal from the board fires the remove handlers before the unit leaves its owner's
            // list and the death handlers run.
            RemoveFromBoard(board);

            if (Owner != null)
            {
                Owner.RemoveUnit(this);
            }

            OnDeathEventHandler.Trigger(this);
        }
    }
}
