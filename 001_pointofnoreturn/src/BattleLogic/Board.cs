/*
 * Holds the grid of tiles, the object standing on each tile and the terrain effects placed on
 * tiles. Tiles come from a PositionsContainer built in the constructor, and occupancy and effects
 * live in two dictionaries keyed by tile. Shortest step counts between every pair of tiles are
 * worked out from each tile's ConnectedNeighbors on the first FloydDistanceBetween call and kept
 * for the board's lifetime.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;
using System;
using System.Collections.Generic;
using BattleLogic;
using BattleLogic.Effects;
using HeroLinq;

namespace BattleLogic
{
	/*
	 * Encapsulates all the information about the game board where the battle takes place
	 * As a convenience feature it implements Floyd-Warshal's algorithm for calculating the shortest paths between all the tiles on the Board
	 */
	[Serializable]
	public class Board
	{

		private PositionsContainer positionContainer;

		/// <summary>
		/// Maps a tile to its occupant; a missing key means the tile is empty, and a tile holds at
		/// most one object.
		/// </summary>
		public Dictionary<ITile, TileObject> objectPositions;
		private Dictionary<ITile,IList<TerrainEffect>> terrainEffects;

		public Board (int width, int height, int offset = 0)
		{
			objectPositions = new Dictionary<ITile, TileObject> ();
			terrainEffects = new Dictionary<ITile,IList<TerrainEffect>> ();
			positionContainer = new PositionsContainer (width, height, offset);
		}


		public Board (int width, int height, ITileFactory tileFactory, int offset = 0)
		{
			objectPositions = new Dictionary<ITile, TileObject> ();
			terrainEffects = new Dictionary<ITile,IList<TerrainEffect>> ();
			positionContainer = new PositionsContainer (width, height, tileFactory, offset);
		}
		/*
		 * Helper methods to access the Floyd-Warshal implementations
		 * 
		 */

		public ITile[,] Positions {
			get{ return positionContainer.Positions;}
		}

		public ITile TileAt (int x, int y)
		{
			// Valid coordinates run from 0 to width-1 and from 0 to height-1; anything else throws
			// instead of indexing out of range.
			if (x >= Positions.GetLength (0) || x < 0 || y >= Positions.GetLength (1) || y < 0) {
				throw new HeroGameModelException ("Tile doesn't exist in the Board");
			}
			return Positions [x, y];
		}

		/// <summary>
		/// Indexed [fromX][fromY][toX][toY] and null until first needed; pairs with no connecting
		/// path keep int.MaxValue.
		/// </summary>
		int[][][][] floydDistances = null;

		public int FloydDistanceBetween (ITile from, ITile to)
		{
			if (floydDistances == null) {
				InitializeFloydDistances ();
			}
			return floydDistances [from.X] [from.Y] [to.X] [to.Y];
		}

		/*
		 * Floyd-Warshall's implementation
		 * 
		 */

		private void InitializeFloydDistances ()
		{
			var width = Positions.GetLength (0);
			var height = Positions.GetLength (1);
			floydDistances = new int[width][][][];
			//initialize
			for (int i = 0; i < width; i++) {
				floydDistances [i] = new int[height][][];
				for (int j = 0; j < height; j++) {
					floydDistances [i] [j] = new int[width][];
					for (int k = 0; k < width; k++) {
						floydDistances [i] [j] [k] = new int[height];
					}
				}
			}
			// Every pair starts unreachable at int.MaxValue, except a tile to itself at 0; the
			// mirrored writes keep the table equal in both directions.
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					for (int k = 0; k < width; k++) {
						for (int l = 0; l < height; l++) {
							if (i == k && j == l) {
								floydDistances [i] [j] [k] [l] = 0;
								floydDistances [k] [l] [i] [j] = 0;
							} else {
								floydDistances [i] [j] [k] [l] = int.MaxValue;
								floydDistances [k] [l] [i] [j] = int.MaxValue;
							}
						}
					}
				}
			}
			// Each connection counts as one step in both directions.
			foreach (var tile in Tiles()) {
				foreach (var neighbor in tile.ConnectedNeighbors()) {
					floydDistances [tile.X] [tile.Y] [neighbor.X] [neighbor.Y] = 1;
					floydDistances [neighbor.X] [neighbor.Y] [tile.X] [tile.Y] = 1;
				}
			}
			// Tries every tile (k,l) as a stopover and keeps a path i to m through it when that
			// path is shorter. For three tiles in a row A, B, C, the distance from A to C starts
			// at int.MaxValue and becomes 1 + 1 = 2 through B. The cost grows with the cube of the
			// tile count.
			for (int k = 0; k < Positions.GetLength(0); k++) {
				for (int l = 0; l < Positions.GetLength(1); l++) {
					for (int i = 0; i < Positions.GetLength(0); i++) {
						for (int j = 0; j < Positions.GetLength(1); j++) {
							for (int m = 0; m < Positions.GetLength(0); m++) {
								for (int n = 0; n < Positions.GetLength(1); n++) {
									var distanceFromItoM = floydDistances [i] [j] [k] [l] + floydDistances [k] [l] [m] [n];
									// Adding two int.MaxValue entries overflows to a negative
									// number, and the sign check keeps such sums from being stored
									// as a short distance.
									if (distanceFromItoM >= 0 &&
									    floydDistances [i] [j] [m] [n] > distanceFromItoM) {
										floydDistances [i] [j] [m] [n] = distanceFromItoM;
										floydDistances [m] [n] [i] [j] = distanceFromItoM;
									}
								}
							}
						}
					}
				}
			}
		}


		public IEnumerable<ITile> Tiles ()
		{
			for (int i = 0; i < Positions.GetLength(0); i++) {
				for (int j = 0; j < Positions.GetLength(1); j++) {
					yield return Positions [i, j];
				}
			}
		}

		/// <summary>
		/// Returns null for an empty tile instead of throwing.
		/// </summary>
		public TileObject _GetTileObjectInternal (ITile tile)
		{
			TileObject obj = null;
			objectPositions.TryGetValue (tile, out obj);
			return obj;
		}

		/*
		 * Provides the list of TerrainEffects which am effecting a certain Tile of the Board
		 * 
		 */

		public void RemoveEffectForTile (Tile tile, TerrainEffect effect)
		{
			IList<TerrainEffect> list = null;
			terrainEffects.TryGetValue (tile, out list);
			if (list == null) {
				return;
			}
			list.Remove (effect);

		}


		/// <summary>
		/// Returns the stored list itself when one exists, so later additions or removals on that
		/// tile show up in the returned sequence.
		/// </summary>
		public IEnumerable<TerrainEffect> GetEffectsForTile (ITile tile)
		{
			IList<TerrainEffect> list = null;
			terrainEffects.TryGetValue (tile, out list);
			if (list != null) {
				return list;
			}
			return Enumerable.Empty<TerrainEffect> ();
		}




		public void AddEffectForTile (ITile tile, TerrainEffect effect)
		{
			IList<TerrainEffect> list = null;
			terrainEffects.TryGetValue (tile, out list);
			if (list == null) {
				list = new List<TerrainEffect> ();
				terrainEffects [tile] = list;
			}
			list.Add (effect);
		}

		/*
		 * Tile-Centric Methods
		 * These methods mutate the Board by associating a Tile with an Object and viceversa
		 */

		public void SetObjectTile (TileObject obj, ITile tile)
		{
			// Afterwards the tile maps to obj. Any other tile that still maps to obj is not
			// cleared here, so moving an object also needs ClearTile on its old tile.
			objectPositions.Remove (tile);
			objectPositions [tile] = obj;
		}

		public void ClearTile (ITile tile)
		{
			objectPositions.Remove (tile);
		}

		public void SetTileObject (ITile tile, TileObject obj)
		{
			objectPositions.Remove (tile);
			objectPositions [tile] = obj;
		}
	}
}
