/*
 * Implements a single-use ranged strike whose damage is three quarters of the health the caster
 * has lost. Targets come from an AttackBFS search out to the unit's range, filtered to what the
 * owner can attack, with environment units left out. BuildActionTo wraps one SpecificAttackAction
 * in a sequence, and the damage prediction reads that same action back.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Abilities
{
    public class Retribution : SingleUseAbility
    {
        private int percentage = 0;
        private BFS attackStrategy;

        public Retribution(SimpleRanged unit) : base(unit)
        {
            percentage = 75;
            attackStrategy = new AttackBFS(unit);
        }

        public SimpleRanged RangedUnit { get { return Owner as SimpleRanged; } }

        public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
        {
            // Only adjacent tiles count as threatened, although the cast itself reaches out to
            // RangedUnit.Range.
            return tile.Neighbors();
        }

        public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
        {
            var tiles = attackStrategy.Start(tile, RangedUnit.Range, board, null, null).AttackableBy(Owner, board);
            return tiles.Where((atile) => !(atile.GetContent(board) is EnvironmentUnit)).Select((atile) => atile.GetContent(board) as ITargetable);
        }

        public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
        {
            var dic = new Dictionary<BaseUnit, DamagePrediction>();
            foreach (var t_target in ValidCastTiles(tile, board))
            {
                BaseUnit target = t_target as BaseUnit;
                var action = BuildActionTo(tile, Enumerable.Repeat(target.CurrentTile, 1), board) as AbilityAction;
                // Relies on BuildActionTo placing the SpecificAttackAction first in its sequence.
                var attack = action.Action.Actions[0] as SpecificAttackAction;

                dic.Add(target, attack.MyDamagePrediction(tile, null));
            }
            return dic;
        }


        public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
        {
            return ValidCastTiles(tile, board).OfType<TileObject>().Select((t) => BuildActionTo(tile, Enumerable.Repeat(t.CurrentTile, 1), board));
        }

        public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> on, Board board)
        {
            // Damage is fixed when the action is built, from the owner's HP at that moment, so an
            // action built earlier keeps its old value.
            int damage = CalculateDamage();

            List<TileObjectAction> list = new List<TileObjectAction>();
            list.Add(new SpecificAttackAction(Owner, on.First().GetContent(board) as BaseUnit, damage));

            var action3 = new SequenceAction(list, Owner);
            AbilityAction action = new AbilityAction(Owner, on.First(), this, action3);
            return action;
        }

        public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
        {
            if (Owner.EventDispatcher != null)
            {
                var seqEvent = Owner.EventDispatcher.StopBatching();
                var evt = new RetributionEvent(Owner, seqEvent);
                Owner.EventDispatcher.EmitEvent(evt);
                return evt;
            }
            return null;
        }

        private int CalculateDamage()
        {
            //for the moment we will check how much damage who has
            var damaged = Owner.DamageSystem.OriginalHP - Owner.DamageSystem.HP();
            // Integer arithmetic truncates: with OriginalHP 40 and HP 18, 22 is missing and 22 *
            // 75 / 100 gives 16; an unhurt owner deals 0.
            return damaged * percentage / 100;
        }




    }
}
