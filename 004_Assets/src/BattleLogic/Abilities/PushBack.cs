/*
 * Implements a single-use push: the caster attacks an adjacent enemy, moves it one tile further
 * along the same direction, and steps into the tile it left. Each direction from the casting tile
 * is judged on its first two tiles. ValidDirection decides whether a push is possible, and
 * ValidCastTiles, ValidCastsOn and the damage predictions are built from its result.
 * InvalidDirection gives the reason an enemy in a direction cannot be pushed. BuildActionTo turns
 * a direction into the attack-and-move sequence.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Abilities
{
    public class PushBack : SingleUseAbility, INonCastable
    {
        public PushBack(SimpleRanged unit) : base(unit) { }

        /// <summary>
        /// Only the adjacent tiles count as threatened, matching the one-step reach that is checked
        /// on each direction's first tile.
        /// </summary>
        public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
        {
            return tile.Neighbors();
        }

        public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
        {
            Dictionary<BaseUnit, DamagePrediction> dic = new Dictionary<BaseUnit, DamagePrediction>();
            foreach (var t_target in ValidCastTiles(tile, board))
            {
                // The hard cast requires every pushable target to be a BaseUnit; damage is
                // predicted as a physical attack made from tile.
                BaseUnit target = (BaseUnit)t_target;

                dic.Add(target, Owner.PhysicalDamagePrediction(target, tile));
            }
            return dic;
        }

        public IEnumerable<IInvalidAction> InvalidCastsFrom(ITile tile, Board board)
        {
            var directions = tile.AllDirections();
            // Take(1) keeps at most one reason per direction, so the result has one entry for each
            // direction whose enemy cannot be pushed.
            return directions.SelectMany((direction) => InvalidDirection(direction, tile, board).Take(1));
        }
        //return valid tiles for casting this ability
        public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
        {
            var directions = tile.AllDirections();

            return directions
            .SelectMany((direction) =>
            {
                // A valid direction comes back whole, so Take(1) picks its first tile, the enemy's
                // tile, and the Select that follows turns that tile into the enemy.
                return ValidDirection(direction, tile, board).Take(1);
            })
            .Select((atile) => atile.GetContent(board));
        }
        public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
        {
            // An invalid direction comes back empty, BuildActionTo then finds no two-tile
            // direction and returns null, and ActionInDirection drops it.
            var directions = tile.AllDirections();
            //check if there is an enemy on each direction, if there is 
            return directions.SelectMany((direction) => ActionInDirection(tile, ValidDirection(direction, tile, board), board));
        }

        private IEnumerable<ITile> ValidDirection(IEnumerable<ITile> direction, ITile tile, Board board)
        {
            var directionTiles = direction.Take(2).ToArray();
            // All must hold: two tiles exist and are linked both ways, the first holds an
            // attackable unit of another player, and the second has no item and is empty or holds
            // the caster itself.
            if (directionTiles.Length == 2
            && tile.AreSymetricallyConnected(directionTiles[0])
            && directionTiles[0].AreSymetricallyConnected(directionTiles[1])
            && !directionTiles[0].IsEmpty(board)
            && directionTiles[0].GetContent(board) is IAttackable
            && (directionTiles[0].GetContent(board) as IAttackable).Owner != this.Owner.Owner
            && directionTiles[1].Item == null
            && (directionTiles[1].IsEmpty(board) || directionTiles[1].GetContent(board) == Owner))
            {
                // An enemy that cannot be relocated blocks the push; InvalidDirection reports this
                // case as Locked.
                if (directionTiles[0].GetContent(board).CanBeRelocated)
                {
                    return direction;
                }
            }
            return Enumerable.Empty<ITile>();
        }

        private IEnumerable<IInvalidAction> InvalidDirection(IEnumerable<ITile> direction, ITile tile, Board board)
        {
            var directionTiles = direction.Take(2).ToArray();
            // Reasons are given only when the first tile holds an enemy; the checks run in order
            // and the first failure is the one returned.
            if (directionTiles.Length >= 1
            && !directionTiles[0].IsEmpty(board)
            && directionTiles[0].GetContent(board) is IAttackable
            && (directionTiles[0].GetContent(board) as IAttackable).Owner != this.Owner.Owner)
            {
                if (directionTiles.Length == 1)
                {
                    return Enumerable.Repeat<IInvalidAction>(InvalidAction.TileBehindInvalid(directionTiles[0]), 1);
                }
                if (!tile.AreSymetricallyConnected(directionTiles[0])
                || !directionTiles[0].AreSymetricallyConnected(directionTiles[1]))
                {
                    return Enumerable.Repeat<IInvalidAction>(InvalidAction.TileBehindInvalid(directionTiles[0]), 1);
                }
                if (!directionTiles[1].IsEmpty(board) || directionTiles[1].Item != null)
                {
                    return Enumerable.Repeat<IInvalidAction>(InvalidAction.TileBehindInvalid(directionTiles[0]), 1);
                }

                if (!directionTiles[0].GetContent(board).CanBeRelocated)
                {
                    return Enumerable.Repeat<IInvalidAction>(InvalidAction.Locked(directionTiles[0]), 1);
                }
            }
            return Enumerable.Empty<IInvalidAction>();
        }

        public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board)
        {
            //get the direction of the to
            var direction = from.AllDirections().FirstOrDefault((dir) => dir.FirstOrDefault() == to.FirstOrDefault());
            if (direction == null)
            {
                return null;
            }

            var directionPoints = direction.Take(2).ToArray();
            if (directionPoints.Length == 2)
            {
                // Order matters: the attack resolves, then the enemy is moved behind, then the
                // caster takes the tile the enemy left.
                TileObjectAction[] actions = new TileObjectAction[] {
                    new AttackAction(Owner, directionPoints[0].GetContent(board) as BaseUnit ),
                    new ConditionalMoveAction(directionPoints[0].GetContent(board), directionPoints[1]),
                    new MoveAction(Owner, directionPoints[0])
                    };

                SequenceAction seqAction = new SequenceAction(actions);
                AbilityAction action = new AbilityAction(Owner, to.First(), this, seqAction);
                return action;
            }
            return null;
        }


        private IEnumerable<TileObjectAction> ActionInDirection(ITile tile, IEnumerable<ITile> direction, Board board)
        {
            TileObjectAction action = BuildActionTo(tile, direction, board);
            if (action != null)
                return Enumerable.Repeat<TileObjectAction>(action, 1);
            return Enumerable.Empty<TileObjectAction>();
        }

        public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
        {
            if (Owner.EventDispatcher != null)
            {
                // Closes the dispatcher's current batch and wraps the event it returns in a
                // PushedBackEvent; without a dispatcher, null is returned.
                var seqEvent = Owner.EventDispatcher.StopBatching();
                var evt = new PushedBackEvent(Owner, seqEvent);
                Owner.EventDispatcher.EmitEvent(evt);
                return evt;
            }
            return null;
        }
    }
}
