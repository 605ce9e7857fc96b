/*
 * Hits every unit on a neighboring tile that is reachable by height from the caster, all in one
 * cast. The hits are physical attacks that cannot crit, scaled by DamageMultiplier. The cast aims
 * at the caster's own tile. BuildActionTo gathers targets from TargetsFrom and wraps one
 * NoCritsPhysicalAttackAction per target in a SequenceAction inside an AbilityAction. EmitEvent
 * later packs the events batched while that action ran into a FuriousWhirlwindEvent.
 */
using System;
using HeroLinq;
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities
{
    /// <summary>
    /// A simple melee ability which will
    /// do a physical damage to any unit
    /// that is directly connected to the owner.
    /// </summary>
    public class FuriousWhirlwindAbility : SingleUseAbility
    {
        public double DamageMultiplier;
        public FuriousWhirlwindAbility(BaseUnit unit, HeroBattleState state, double damageMultiplier) : base (unit) 
        {
            DamageMultiplier = damageMultiplier;
        }

        public IEnumerable<ITile> TargetsFrom(ITile from, Board board)
        {
            IEnumerable<ITile> connectedTiles = ZoneOfTerror(from, board);
            // Keeps neighbors that hold a BaseUnit and that IsPassableByHeight accepts relative to
            // from. Units of either side qualify.
            return connectedTiles.Where(t => t.GetContent(board) is BaseUnit && ITileHelpers.IsPassableByHeight(t, from));
        }

        public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
        {   
            if (Owner.EventDispatcher != null)
            {
                SequenceEvent batchedEvents = Owner.EventDispatcher.StopBatching();
                var theEvent = new FuriousWhirlwindEvent(Owner, batchedEvents);
                Owner.EventDispatcher.EmitEvent(theEvent);   
                return theEvent;
            }
            return null;
        }
        public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> on, Board board)
        {
            // The on tiles do not pick targets: every unit from TargetsFrom is attacked, and
            // on.First() only names the action's target.
            var actions = TargetsFrom(from, board).Select(t => t.GetContent(board)).OfType<BaseUnit>()
                                                  .Select<BaseUnit, TileObjectAction>(target => {
                                                      return new NoCritsPhysicalAttackAction(Owner, target, 0, DamageMultiplier);
                                                  });
            SequenceAction theAttack = new SequenceAction(actions.ToArray(), Owner);
            var action = new AbilityAction(Owner, on.First(), this, theAttack);
            return action;
        }
        public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
        {
            // At most one cast is offered, on the caster's tile, and only when it would attack at
            // least one unit.
            var action = (AbilityAction)BuildActionTo(tile, Enumerable.Repeat<ITile>(tile, 1), board);
            if (action.Action.Actions.Length > 0)
            {
                return Enumerable.Repeat<TileObjectAction>(action, 1);
            }
            return Enumerable.Empty<TileObjectAction>();
        }

        public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
        {
            // The cast is aimed at the caster's own tile, not at a unit.
            return Enumerable.Repeat<ITargetable>(tile, 1);
        }

        public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
        {
            return tile.Neighbors();
        }

        public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
        {
            // Predictions use NoCriticalModifier and the same multiplier as the attack actions,
            // and are measured from Owner.CurrentTile rather than from tile.
            var targetDamagePredictions = TargetsFrom(tile, board).Select(t => t.GetContent(board)).OfType<BaseUnit>()
                                          .ToDictionary(target => target, target => 
                                                        Owner.PhysicalDamagePrediction(target, Owner.CurrentTile, target.CurrentTile, 0, stats => new NoCriticalModifier(stats), DamageMultiplier));
            return targetDamagePredictions;
        }
    }
}
