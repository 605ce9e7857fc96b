/*
 * Adds movement to a tile object. A BFS strategy started from the current tile lists the tiles
 * within range, and these are narrowed to empty, movable tiles. Each remaining tile becomes a
 * MoveAction unless the unit has already moved this turn.
 */
using BattleLogic.Actions;
using BattleLogic.Tiles;
using HeroLinq;
using System;
using System.Collections.Generic;

namespace BattleLogic.Units
{
    [Serializable]
    public class MovableUnit : TileObject, IMovable
    {
        public MovableUnit(BaseHeroPlayer player, ITile t, Board board, int movementRange, GameStateEventDispatcher eventDispatcher = null)
            : base(t, player, board, eventDispatcher)
        {
            MovementRange = movementRange;
            MovementStrategy = new MovementBFSIgnoringCurrentTile(this);
        }

        public MovableUnit(ITile t, Board board, int movementRange, GameStateEventDispatcher eventDispatcher = null)
            : this(null, t, board, movementRange, eventDispatcher)
        {
        }
        
        public virtual int MovementRange { get; set; }
        
        public MovementBFSIgnoringCurrentTile MovementStrategy { get; set; }

        public MovementType MovementType { get; set; }
        
        public IEnumerable<MoveAction> Moves(Board board)
        {
            // Once HasMoved is set, by a move or by FinishTurn, no moves are offered until a turn
            // reset.
            if (HasMoved)
                return new MoveAction[0];
            
            IEnumerable<ITile> tiles = ReachableTiles(board);
            return tiles.Select(tile => new MoveAction(this, tile));
        }
        
        public IEnumerable<ITile> ReachableTiles(Board board, int range = -1)
        {
            // A negative range, including the default -1, falls back to MovementRange, while 0 is
            // passed through as 0.
            return MovementStrategy.Start(CurrentTile, range < 0 ? MovementRange : range, board).Where(tile => tile.IsEmpty(board) && tile.Movable);
        }

        public override IEnumerable<TileObjectAction> Actions(Board board)
        {
            // At this level the only actions are moves.
            return Moves(board).OfType<TileObjectAction>();
        }
    }
}
