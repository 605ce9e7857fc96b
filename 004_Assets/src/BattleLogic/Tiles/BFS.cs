using System;
using System.Collections.Generic;

namespace BattleLogic.Tiles
{
    /// <summary>
    /// Breadth first search over the board: the tiles within a number of steps of a start tile.
    /// </summary>
    public class BFS
    {
        private readonly Predicate<ITile> go;
        private readonly Predicate<ITile> self;

        /// <summary>
        /// A search that reaches every tile within range.
        /// </summary>
        public BFS() : this(tile => true, tile => true)
        {
        }

        /// <param name="go">Whether the search may go on from a reached tile.</param>
        /// <param name="self">Whether a tile may be reached.</param>
        public BFS(Predicate<ITile> go, Predicate<ITile> self)
        {
            this.go = go;
            this.self = self;
        }

        /// <summary>
        /// The tiles reached from start in at most range steps, start left out, nearest first.
        /// </summary>
        /// <param name="previous">Filled with the tile each reached tile was reached from.</param>
        /// <param name="distances">Filled with the steps to each reached tile.</param>
        public IEnumerable<ITile> Start(ITile start, int range, Board board, Dictionary<ITile, ITile> previous = null, Dictionary<ITile, int> distances = null)
        {
            // Caller dictionaries are written into, and any tile already in distances is never
            // reached again, so pass fresh ones for each search.
            previous = previous ?? new Dictionary<ITile, ITile>();
            distances = distances ?? new Dictionary<ITile, int>();
            var reached = new List<ITile>();
            var queue = new Queue<ITile>();
            // The start gets distance 0 but is never added to the result.
            distances[start] = 0;
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                var tile = queue.Dequeue();
                var distance = distances[tile];
                // Tiles at the full range are recorded but not expanded. go is not checked on the
                // start, so a search can always leave it.
                if (distance >= range || (tile != start && !CanGoOnFrom(tile, board)))
                {
                    continue;
                }
                foreach (var next in NextTiles(tile, board))
                {
                    // The first visit wins, and in breadth first order that is the fewest steps. A
                    // tile two steps away by two routes keeps 2.
                    if (distances.ContainsKey(next) || !CanReach(next, board))
                    {
                        continue;
                    }
                    distances[next] = distance + 1;
                    previous[next] = tile;
                    reached.Add(next);
                    queue.Enqueue(next);
                }
            }
            return reached;
        }

        /// <summary>
        /// The steps from source to destination (source left out), as found by the last Start that filled previous.
        /// </summary>
        public IEnumerable<ITile> ReconstructPath(ITile source, ITile destination, Dictionary<ITile, ITile> previous)
        {
            var path = new List<ITile>();
            var tile = destination;
            // TryGetValue sets tile to null when previous has no entry, which ends the walk.
            while (tile != null && tile != source)
            {
                // Inserting at the front keeps the order from source to destination.
                path.Insert(0, tile);
                previous.TryGetValue(tile, out tile);
            }
            return path;
        }

        /// <summary>
        /// The default ignores connections and heights; subclasses narrow this.
        /// </summary>
        protected virtual IEnumerable<ITile> NextTiles(ITile tile, Board board)
        {
            return tile.Neighbors();
        }

        protected virtual bool CanReach(ITile tile, Board board)
        {
            return self(tile);
        }

        protected virtual bool CanGoOnFrom(ITile tile, Board board)
        {
            return go(tile);
        }
    }
}
