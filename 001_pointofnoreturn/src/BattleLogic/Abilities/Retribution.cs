/*
 * A one-shot counterattack that deals back part of the damage the owner has taken. Targets are
 * enemies reachable by an attack search within the owner's range. Each cast is an ability action
 * wrapping a one-step sequence with a fixed-damage attack. Damage predictions are read back from
 * that same attack, so they match what a cast would deal.
 */
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;
using System.Collections.Generic;

namespace BattleLogic.Abilities
{
    [System.Serializable]
    public class Retribution : SingleUseAbility
    {
        /// <summary>
        /// The share of damage taken that is returned, in percent; the constructor sets it to 75.
        /// </summary>
        private int percentage = 0;
        private BFS attackStrategy = null;

        public Retribution(SimpleRanged unit)
            : base(unit)
        {
            percentage = 75;
            attackStrategy = new AttackBFS(unit);
        }

        public SimpleRanged RangedUnit 
        {
            // The constructor accepts only SimpleRanged, so this cast returns the owner it was
            // given.
            get { return Owner as SimpleRanged; }
        }

        public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
        {
            // Threat covers just the adjacent tiles, even though targets are picked by range.
            return tile.Neighbors();
        }
        
        public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
        {
            var zoneOfReach = attackStrategy.Start(tile, RangedUnit.Range, board);

            var atiles = zoneOfReach.AttackableBy(Owner, board);
            return atiles.Select(atile => atile.GetContent(board));
        }

        public override IEnumerable<KeyValuePair<BaseUnit, DamagePrediction>> AllDamagePredictionsOn(ITile tile, Board board)
        {
            foreach (var target in ValidCastTiles(tile, board))
            {
                var enemy = target as BaseUnit;
                var action = BuildActionTo(tile, enemy.CurrentTile, board) as AbilityAction;
                // The first and only step of the built sequence is the SpecificAttackAction added
                // in BuildActionTo.
                var attack = action.Action.Actions[0] as SpecificAttackAction;
                yield return new KeyValuePair<BaseUnit, DamagePrediction>(enemy, attack.MyDamagePrediction(tile));
            }
        }

        public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
        {
            // Only TileObject contents become casts, each aimed at that object's current tile.
            return ValidCastTiles(tile, board).OfType<TileObject>().Select(t => BuildActionTo(tile, t.CurrentTile, board));
        }

        public override TileObjectAction BuildActionTo(ITile from, ITile on, Board board)
        {
            // Damage is fixed when the action is built, from HP at that moment; an action built
            // earlier keeps the older value.
            var damage = CalculateDamage();
            var groupAction = new List<TileObjectAction>();
            groupAction.Add(new SpecificAttackAction(Owner, on.GetContent(board) as BaseUnit, damage));

            var actions = new SequenceAction(groupAction, Owner);

            var castAction = new AbilityAction(Owner, on, this, actions);

            return castAction;
        }

        public override IGameStateEvent EmitEvent()
        {
            if (Owner.EventDispatcher != null)
            {
                var seq = Owner.EventDispatcher.StopBatching();
                var evente = new RetributionEvent(Owner, seq);
                Owner.EventDispatcher.EmitEvent(evente);
                return evente;
            }
            return null;
        }

        private int CalculateDamage()
        {
            var damageDone =  Owner.DamageSystem.OriginalHP - Owner.DamageSystem.HP();
            // Integer arithmetic truncates. For example, 100 original HP at 60 gives 40 taken and
            // 40*75/100 = 30 returned; 7 taken gives 525/100 = 5; no damage gives 0.
            var returnedDamage = damageDone * percentage / 100;
            return returnedDamage;
        }
    }
}
