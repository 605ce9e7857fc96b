/*
 * Supplies a ranged unit's ordinary attack. From a tile it finds enemy tiles reachable by an
 * attack search, turns each into an attack action and predicts physical damage against each.
 * ValidCastTiles feeds both CastsFrom and AllDamagePredictionsOn. CastsFrom goes through the
 * virtual BuildActionTo, so a subclass can swap the action type. InvalidCastsFrom separately flags
 * ranged targets while an enemy stands adjacent.
 */
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;
using System;
using System.Collections.Generic;

namespace BattleLogic.Abilities
{
    [Serializable]
    public class AttackAbility: IAbility, INonCastable
    {
        public AttackAbility(SimpleRanged unit)
        {
            Ranged = unit;
            // The attack search is built from the same unit and has a public setter, so reach can
            // be replaced after construction.
            AttackStrategy = new AttackBFS(unit);
        }

        public BFS AttackStrategy { get; set; }

        public SimpleRanged Ranged
        {
            get;
            private set;
        }

        public BaseUnit Owner
        {
            get
            {
                return Ranged;
            }
        }

        public IEnumerable<IInvalidAction> InvalidCastsFrom(ITile tile, Board board)
        {
            // Adjacent here means linked by a symmetric connection, so an enemy across a blocked
            // edge or a too-high step does not count as melee.
            var meleeEnemies = tile.ConnectedNeighbors().AttackableBy(Ranged, board).ToArray();
            
            if(meleeEnemies.Length > 0)
            {
                // With Range 3, one adjacent enemy and two more enemies two or three tiles away,
                // the set difference leaves the two distant ones, each reported as RangeInMelee.
                // With no adjacent enemy, nothing is reported.
                var rangedEnemies = new BFS().Start(tile, Ranged.Range, board).AttackableBy(Ranged, board).ToArray();

                var enemiesUnderFire = new HashSet<ITile>(rangedEnemies);
                enemiesUnderFire.ExceptWith(meleeEnemies);

                return enemiesUnderFire.Select(enemyTile => (IInvalidAction)new InvalidAction(enemyTile, InvalidActionType.RangeInMelee));
            }
            
            return Enumerable.Empty<IInvalidAction>();
        }

        /// <summary>
        /// Ordinary attacks keep no used state, so there is nothing to record.
        /// </summary>
        public void Use()
        {
        }

        public IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
        {
            return AttackStrategy.Start(tile, Ranged.Range, board);
        }
        

        public virtual TileObjectAction BuildActionTo(ITile from, ITile to, Board board)
        {
            // The from tile is not used; the action targets whatever unit occupies the to tile.
            return new AttackAction(Owner, to.GetContent(board) as BaseUnit);
        }

        public  IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
        {
            // Reach is taken from the tile, so it can differ from the plain Range that
            // ZoneOfTerror uses.
            var range = tile.RangeFor(Ranged);
            var zoneOfReach = AttackStrategy.Start(tile, range, board);
            
            return zoneOfReach.AttackableBy(Owner,board).Select(atile => atile.GetContent(board));
        }
        
        public virtual IEnumerable<KeyValuePair<BaseUnit, DamagePrediction>> AllDamagePredictionsOn(ITile tile, Board board)
        {
            foreach (var target in ValidCastTiles(tile, board))
            {
                var enemy = target as BaseUnit;
                yield return new KeyValuePair<BaseUnit, DamagePrediction>(enemy, Ranged.PhysicalDamagePrediction(enemy, tile, null, 0d, null));
            }
        }
        
        public virtual IEnumerable<TileObjectAction> CastsFrom(ITile tile, Board board)
        {
            var zoneOfReach = ValidCastTiles(tile, board);

            // Contents that are not units are dropped before actions are built from each unit's
            // current tile.
            return zoneOfReach.OfType<BaseUnit>().Select(attackable => BuildActionTo(tile, attackable.CurrentTile, board));
        }
    }
}
