using BattleLogic.Tiles;
using BattleLogic.Units;
using System.Collections.Generic;

namespace BattleLogic
{
    /// <summary>
    /// A unit moved event is generated upon change of an unit's tile.
    /// It supports path reconstruction of used path.
    /// </summary>
    public class UnitMovedEvent : IGameStateEvent
    {
        public TileObject Unit;

        /// <summary>
        /// The source tile. Path is the same for all implementations
        /// </summary>
        public ITile Source;

        /// <summary>
        /// The destination tile. Path is the same for all implementations
        /// </summary>
        public ITile Destination;

        /// <summary>
        /// The moved path. For flying units it only holds source and destination,
        /// for objects that are not units it is null
        /// </summary>
        public List<ITile> Path;

        /// <summary>
        /// If the unit jumped from source to destination directly w/o walking, this is true
        /// </summary>
        public bool Teleport;

        public UnitMovedEvent(TileObject unit, ITile source, ITile destination, Board board, bool teleport = false)
        {
            this.Unit = unit;
            this.Source = source;
            this.Destination = destination;
            this.Teleport = teleport;
            if (teleport)
            {
                // A teleport path always has exactly two tiles, whatever the movement type.
                Path = new List<ITile>() {Source, Destination};
            }
            else
            {
                ReconstructPath(board);
            }
        }

        private void ReconstructPath(Board board)
        {
            // A non-teleport move of an object that is not a BaseUnit leaves Path null.
            if (Unit is BaseUnit)    // only BaseUnits have a path, it seems
            {
                var concrete = Unit as BaseUnit;
                // Flying units get only Source and Destination, the same as a teleport; the BFS is
                // never run for them.
                if (concrete.MovementType == MovementType.Flying)   // Important, Flying MUST NOT BE CALCULATED
                {
                    Path = new List<ITile>() {Source, Destination};
                }
                else
                {
                    // The path is rebuilt from the board as it is when the event is constructed,
                    // searching no farther than the unit's MovementRange from Source.
                    var bfs = new MovementBFSIgnoringCurrentTile(concrete);
                    var usedPredecessor = new Dictionary<ITile, ITile>();
                    bfs.Start(Source, concrete.MovementRange, board, usedPredecessor);

                    Path = new List<ITile>();

                    foreach (var tile in bfs.ReconstructPath(Source, Destination, usedPredecessor))
                    {
                        Path.Add(tile);
                    }

                    // Path[0] needs the reconstruction to return at least one tile. The comparison
                    // is by reference, because == on an interface type does not call Equals.
                    if (Path[0] != Source)
                    {
                        Path.Insert(0, Source);
                    }
                }
            }
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
