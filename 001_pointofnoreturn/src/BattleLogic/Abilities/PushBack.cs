/*
 * A one-shot shove. From a tile it looks along each of the six straight rays, and where an enemy
 * stands on the first tile with a free tile behind it, it builds a sequence that strikes the
 * enemy, moves it one tile back and moves the owner into the vacated tile. ValidDirection and
 * InvalidDirection inspect the same first two tiles of each ray: one yields targets and casts, the
 * other explains refusals. Once Use marks the ability spent, CastsFrom produces no casts.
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
    public class PushBack : SingleUseAbility, INonCastable
    {
        public PushBack(SimpleRanged unit)
            : base(unit)
        {
        }

        /// <summary>
        /// Threat covers only the adjacent tiles.
        /// </summary>
        public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
        {
            return tile.Neighbors();
        }

        public override IEnumerable<KeyValuePair<BaseUnit, DamagePrediction>> AllDamagePredictionsOn(ITile tile, Board board)
        {
            foreach (var target in ValidCastTiles(tile, board))
            {
                var enemy = target as BaseUnit;
                yield return new KeyValuePair<BaseUnit, DamagePrediction>(enemy, Owner.PhysicalDamagePrediction(enemy, tile, null, 0d, null));
            }
        }

        public IEnumerable<IInvalidAction> InvalidCastsFrom(ITile tile, Board board)
        {
            // Each direction gives at most one refusal, so at most six come back.
            return tile.AllDirections().SelectMany(direction => InvalidDirection(direction, tile, board).Take(1));
        }

        public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
        {
            // ValidDirection returns the whole ray; Take(1) keeps only its first tile, the
            // adjacent enemy.
            return tile.AllDirections().SelectMany(direction => ValidDirection(direction, tile, board).Take(1)).Select(atile => atile.GetContent(board));
        }

        public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
        {
            return tile.AllDirections().SelectMany(direction => ActionInDirection(tile, ValidDirection(direction, tile, board), board));
        }

        private IEnumerable<ITile> ValidDirection(IEnumerable<ITile> direction, ITile tile, Board board)
        {
            // Both checks need two tiles: the enemy's tile and the tile it would be pushed into. A
            // ray that hits the board edge after one tile fails here.
            var targets = direction.Take(2).ToArray();

            if (targets.Length == 2 && ITileHelpers.AreSymetricallyConnected(tile, targets[0]) && ITileHelpers.AreSymetricallyConnected(targets[0], targets[1]) &&
                !targets[0].IsEmpty(board) && targets[0].GetContent(board) is IAttackable && targets[0].GetContent(board).Owner != Owner.Owner)
            {
                // The tile behind the enemy also counts as free when it holds the owner itself.
                if (targets[1].IsEmpty(board) || targets[1].GetContent(board) == Owner)
                {
                    return direction;
                }
            }

            return Enumerable.Empty<ITile>();
        }

        private IEnumerable<IInvalidAction> InvalidDirection(IEnumerable<ITile> direction, ITile tile, Board board)
        {
            var targets = direction.Take(2).ToArray();

            // Refusals come only when an attackable enemy stands on the first tile. An empty or
            // friendly first tile yields nothing, and every refusal marks that enemy's tile.
            if (targets.Length >= 1 && !targets[0].IsEmpty(board) && targets[0].GetContent(board) is IAttackable && targets[0].GetContent(board).Owner != Owner.Owner)
            {
                if (targets.Length == 1)
                {
                    return Enumerable.Repeat<IInvalidAction>(InvalidAction.TileBehindInvalid(targets[0]), 1);
                }

                if (!ITileHelpers.AreSymetricallyConnected(tile, targets[0]) || !ITileHelpers.AreSymetricallyConnected(targets[0], targets[1]))
                {
                    return Enumerable.Repeat<IInvalidAction>(InvalidAction.TileBehindInvalid(targets[0]), 1);
                }

                if (!targets[1].IsEmpty(board))
                {
                    return Enumerable.Repeat<IInvalidAction>(InvalidAction.TileBehindInvalid(targets[0]), 1);
                }
            }

            return Enumerable.Empty<IInvalidAction>();
        }

        public override TileObjectAction BuildActionTo(ITile from, ITile to, Board board)
        {
            // Finds the ray whose first tile is the target. A target that is not the first tile of
            // any ray gets null.
            var option = from.AllDirections().FirstOrDefault(dir => dir.FirstOrDefault() == to);
            if (option == null)
            {
                return null;
            }

            var targets = option.Take(2).ToArray();

            if (targets.Length == 2)
            {
                // The order matters. The attack resolves first, then the target is conditionally
                // moved into the tile behind, and only then does the owner step into the target's
                // former tile.
                var attackPart = new TileObjectAction[] { new AttackAction(Owner, targets[0].GetContent(board) as BaseUnit),
                                                                         new ConditionalMoveAction(targets[0].GetContent(board), targets[1]),
                                                                         new MoveAction(Owner, targets[0])};
                var actions = new SequenceAction(attackPart);
                var castAction = new AbilityAction(Owner, to, this, actions);

                return castAction;
            }

            return null;
        }

        private IEnumerable<TileObjectAction> ActionInDirection(ITile tile, IEnumerable<ITile> direction, Board board)
        {
            // An empty valid ray gives a null target, BuildActionTo then returns null, and that
            // direction adds nothing.
            var action = BuildActionTo(tile, direction.FirstOrDefault(), board);

            if (action != null)
            {
                return Enumerable.Repeat(action, 1);
            }

            return Enumerable.Empty<TileObjectAction>();
        }

        public override IGameStateEvent EmitEvent()
        {
            if (Owner.EventDispatcher != null)
            {
                // Batching is stopped, and the returned sequence is wrapped into the event that is
                // both emitted and returned. With no dispatcher, the result is null.
                var seq = Owner.EventDispatcher.StopBatching();
                var evente = new PushedBackEvent(Owner, seq);
                Owner.EventDispatcher.EmitEvent(evente);
                return evente;
            }

            return null;
        }
    }
}
