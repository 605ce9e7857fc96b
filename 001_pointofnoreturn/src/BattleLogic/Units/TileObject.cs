/*
 * Base for anything placed on a board tile. It tracks the current tile, board, owner and per-turn
 * flags. On add, remove, move and swap it updates the tile content and its own tile field and
 * emits dispatcher events. FinishTurn sets the turn flags, TurnOver resets only HasMoved, and
 * NewTurn resets them all. Subclasses hook the virtual On* methods, which are called around each
 * board change.
 */
using BattleLogic.Actions;
using BattleLogic.Tiles;
using System;
using System.Collections.Generic;

namespace BattleLogic.Units
{
    [Serializable]
    public class TileObject : ITargetable
    {
        /// <summary>
        /// C# field initializers in subclasses run before this constructor, so their handler fields
        /// exist when the virtual OnAddToBoard fires. Owner, however, is assigned only after
        /// AddToBoard, so it is null during that hook.
        /// </summary>
        public TileObject(ITile t, BaseHeroPlayer player, Board board, GameStateEventDispatcher eventDispatcher = null)
        {
            EventDispatcher = eventDispatcher;
            TurnFinished = false;
            AddToBoard(t, board);
            Owner = player;

            if (Owner != null)
            {
                Owner.Units.Add(this);
            }
        }

        public TileObject(ITile t, Board board, GameStateEventDispatcher eventDispatcher = null)
            : this(t, null, board, eventDispatcher)
        {
        }

        public ITile CurrentTile { get; set; }

        public BaseHeroPlayer Owner { get; set; }

        public bool TurnFinished { get; set; }

        public bool CanBeRelocated { get; set; }

        public bool HasMoved { get; private set; }

        public int MovedDistance { get; private set; }
        
        public bool ExistsOnBoard
        {
            // An object counts as on a board only when both the board and the tile are set.
            get { return board != null && CurrentTile != null; }
        }
        
        protected Board board;
        
        public GameStateEventDispatcher EventDispatcher { get; set; }

        public void AddToBoard(ITile tile, Board board, SpawnContext context = null)
        {
            // Ignored when no tile is given or the object is already on a board, so removal must
            // come before a second add.
            if (tile == null || this.board != null)
                return;

            // A previous tile is cleared only if it still holds this object.
            if (CurrentTile != null && CurrentTile.GetContent(board) == this)
            {
                CurrentTile.ClearContent(board);
            }

            tile.AddUnit(this, board);
            // The added event is emitted only for BaseUnit, and before CurrentTile and board are
            // updated.
            if (EventDispatcher != null && this is BaseUnit)
            {
                EventDispatcher.EmitEvent(new UnitAddedEvent(this as BaseUnit, tile, context));
            }
            
            CurrentTile = tile;
            this.board = board;
            
            OnAddToBoard();
        }

        public void RemoveFromBoard(Board board)
        {
            if (this.board == null)
                return;
            
            // The hook runs before the tile is cleared, so handlers still see the object on its
            // tile.
            OnRemoveFromBoard();

            if (CurrentTile != null)
            {
                if (CurrentTile.GetContent(board) == this)
                {
                    CurrentTile.ClearContent(board);
                }
                
                if (EventDispatcher != null && this is BaseUnit)
                {
                    EventDispatcher.EmitEvent(new UnitRemovedEvent(this as BaseUnit));
                }
            }

            
            // CurrentTile is kept, but with board null ExistsOnBoard becomes false. A later
            // AddToBoard clears that old tile if it still holds this object.
            this.board = null;
        }

        public void Move(ITile destination, Board board, bool teleport = false)
        {
            // An occupied destination throws HeroGameModelException, and nothing is changed.
            if (destination.IsEmpty(board))
            {
                // The event is built before the move so it captures the old tile as its source.
                // The distance is the path length minus one: a path of 4 tiles gives 3.
                IGameStateEvent unitMovedEvent = new UnitMovedEvent(this, CurrentTile, destination, board, teleport);
                var path = ((UnitMovedEvent)unitMovedEvent).Path;
                MovedDistance = path == null ? 0 : path.Count - 1;
                OnBeforeMove();
                CurrentTile.Clean(board);
                CurrentTile = destination;
                destination.SetContent(board, this);
                // Setting HasMoved makes Moves return nothing for the rest of the turn.
                HasMoved = true;
                OnAfterMove();

                if (EventDispatcher != null)
                {
                    EventDispatcher.EmitEvent(unitMovedEvent);
                }
            }
            else
            {
                throw new HeroGameModelException("Can't move Unit. The Destination is not empty");
            }
        }

        /// <summary>
        /// Swap makes no emptiness check. It exchanges the two objects' tile fields and overwrites
        /// each tile's content, and it does not set HasMoved.
        /// </summary>
        public void Swap(TileObject other, Board board)
        {
            OnBeforeMove();
            other.OnBeforeMove();
            var previousTile = CurrentTile;
            
            CurrentTile = other.CurrentTile;
            other.CurrentTile = previousTile;

            UnitMovedEvent unitMovedEvent = null;
            UnitMovedEvent otherMovedEvent = null;
            
            if (EventDispatcher != null)
            {
                // The events are built after the tile fields are exchanged, so other.CurrentTile
                // already holds this object's former tile and serves as its source.
                unitMovedEvent = new UnitMovedEvent(this, other.CurrentTile, CurrentTile, board, false);
                otherMovedEvent = new UnitMovedEvent(other, CurrentTile, other.CurrentTile, board, false);
            }

            CurrentTile.SetContent(board, this);
            other.CurrentTile.SetContent(board, other);
            
            if (EventDispatcher != null)
            {
                EventDispatcher.EmitEvent(unitMovedEvent);
                EventDispatcher.EmitEvent(otherMovedEvent);
            }

            OnAfterMove();
            other.OnAfterMove();
        }

        public virtual IEnumerable<TileObjectAction> Actions(Board board)
        {
            return new LinkedList<TileObjectAction>();
        }

        public virtual void OnBeforeMove()
        {
        }

        public virtual void OnAddToBoard()
        {
        }

        public virtual void OnRemoveFromBoard()
        {
        }

        public virtual void OnAfterMove()
        {
        }

        public virtual void FinishTurn()
        {
            // Finishing a turn also marks the object as moved, so no moves are offered afterwards.
            TurnFinished = true;
            HasMoved = true;
        }

        public virtual void TurnOver()
        {
            // Only HasMoved is cleared here; TurnFinished and MovedDistance are cleared by
            // NewTurn.
            HasMoved = false;
        }

        public virtual void NewTurn()
        {
            TurnFinished = false;
            HasMoved = false;
            MovedDistance = 0;
        }

        public virtual bool IsTurnOver()
        {
            return TurnFinished;
        }
    }
}
