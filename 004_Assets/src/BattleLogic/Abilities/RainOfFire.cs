/*
 * Implements a single-use fire strike: the caster picks a movable tile within three steps of an
 * AttackBFS search, and fire effects are added to that tile and its movable neighbours.
 * ValidCastTiles, ZoneOfTerror and the damage predictions all start from the same search.
 * CastRainOfFire builds one sequence of AddFireEffectAction for each chosen centre and memoises it
 * per tile.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Abilities
{
    public class RainOfFire : SingleUseAbility
    {
        int Range = 3;
        public HeroBattleState TurnSystem { get; private set; }
        private AttackBFS findTargetsStrategy;

        public RainOfFire(SimpleRanged unit, HeroBattleState turnSystem) : base(unit)
        {
            this.TurnSystem = turnSystem;
            findTargetsStrategy = new AttackBFS(unit);
        }

        public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
        {
            // Covers every tile fire could land on: each reachable movable centre plus its
            // neighbours, with Distinct removing the overlap between nearby centres.
            return findTargetsStrategy.Start(tile, Range, board)
            .Where((t) => t.Movable)
            .SelectMany((t) => Enumerable.Repeat(t, 1).Concat(t.Neighbors()))
            .Distinct();
        }

        public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> on, Board board)
        {
            // A fresh dictionary is passed, so this builds a new action every time and leaves the
            // shared cache alone.
            return CastRainOfFire(on.First(), board, new Dictionary<ITile, TileObjectAction>());
        }

        public IEnumerable<ITile> TargetsFrom(ITile from, Board boardb)
        {
            var targets = Enumerable.Repeat(from, 1).Concat(from.Neighbors())
            .Where((t) => t.Movable);
            return targets;
        }

        public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
        {
            // The cache field persists across calls, so later calls return the same action object
            // for a tile that was already built.
            if (cache == null)
            {
                cache = new Dictionary<ITile, TileObjectAction>();
            }
            return ValidCastTiles(tile, board)
            .Select((t) => CastRainOfFire(t as ITile, board, cache))
            .OfType<TileObjectAction>();
        }

        Dictionary<ITile, TileObjectAction> cache;

        public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
        {
            return findTargetsStrategy.Start(tile, Range, board)
            .Where((t) => t.Movable)
            .OfType<ITargetable>();
        }

        public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
        {
            var dic = new Dictionary<BaseUnit, DamagePrediction>();
            var targets = ValidCastTiles(tile, board)
            .OfType<ITile>()
            .SelectMany((t) => TargetsFrom(t, board))
            .Select((t) => t.GetContent(board))
            .OfType<BaseUnit>();
            // Areas of nearby centres overlap, so a unit can appear many times; the ContainsKey
            // check keeps the first prediction and avoids the exception Add throws on a duplicate
            // key.
            foreach (var target in targets)
            {
                if (!dic.ContainsKey(target))
                {
                    dic.Add(target, Owner.MagicalDamagePrediction(target, target.CurrentTile, target.CurrentTile, -0.75, 1d));
                }
            }
            return dic;
        }

        TileObjectAction CastRainOfFire(ITile tile, Board board, Dictionary<ITile, TileObjectAction> cache)
        {
            TileObjectAction action = null;
            cache.TryGetValue(tile, out action);
            if (action != null)
            {
                return action;
            }

            // There is one fire action for each movable tile in the centre's area; a centre with
            // three movable neighbours gives four actions in one sequence.
            var actions = TargetsFrom(tile, board).Select((t) => (TileObjectAction)new AddFireEffectAction(Owner, t, this.TurnSystem, 0.25)).ToArray<TileObjectAction>();

            var action2 = new AbilityAction(Owner, tile, this, new SequenceAction(actions));
            cache[tile] = action2;
            return action2;
        }

        public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
        {
            if (Owner.EventDispatcher != null)
            {
                // As in the other abilities, the batch is closed and its event is wrapped, here in
                // a RainOfFireEvent.
                var seqEvent = Owner.EventDispatcher.StopBatching();
                var evt = new RainOfFireEvent(Owner, seqEvent);
                Owner.EventDispatcher.EmitEvent(evt);
                return evt;
            }
            return null;
        }
    }
}
