/*
 * Board hex tile holding terrain values (movement, hindrance, height, defence and height bonuses)
 * and a shared grid of all tiles for neighbour lookup. Contents and terrain effects are not held
 * on the tile; every such call passes through to the Board given. Direction helpers and Neighbors
 * use the same column-parity offset, so a tile's six neighbours depend on whether X plus Offset is
 * even. DamageParts turns these values into damage parts for an attack from this tile.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Actions;
using BattleLogic.Effects;
using System.Collections.Generic;

using HeroLinq;

namespace BattleLogic.Tiles
{
	[Serializable]
	public class Tile : ITargetable, ITile, Immutable
	{
		/// <summary>
		/// Filled on the first Neighbors call and reused after, so the Positions grid must not
		/// change afterwards.
		/// </summary>
		private IList<ITile> neighborsCache = null;
		public Tile (ITile[,] positions, int x, int y, int offset = 0)
		{
			X = x;
			Y = y;
			Positions = positions;
			Movable = true;
			DefendingBonus = 0;
			Offset = offset;
			HeightBonus = 0.3;
		}
			
		public Tile (ITile[,] positions, int x, int y, bool movable, bool hindering, int height, double defendingBonus, double heightBonus = 0.3, int offset = 0) : this(positions, x, y, offset) {
			Movable = movable;
			Hindering = hindering;
			DefendingBonus = defendingBonus;
			Height = height;
			HeightBonus = heightBonus;

		}

		static int[] NORTH = new [] {0, 1};
		static int[] SOUTH = new [] {0, -1};
		static int[] SOUTH_EAST = new [] {1, 0};
		static int[] NORTH_EAST = new [] {1, 1};
		static int[] SOUTH_WEST = new [] {-1, 0};
		static int[] NORTH_WEST = new [] {-1, 1};
		/// <summary>
		/// Each pair is a column step and a row step; for diagonal steps the row step is adjusted
		/// by the column-parity offset.
		/// </summary>
		static int[][] CONNECTIVITY = new [] {NORTH, NORTH_WEST, NORTH_EAST, SOUTH_WEST, SOUTH_EAST, SOUTH};
		public ITile[,] Positions { get; private set; }
		public IEnumerable<TerrainEffect> TerrainEffects (Board board) {			
			return board.GetEffectsForTile (this);
		}
		public void AddTerrainEffect(Board board, TerrainEffect effect) {
			board.AddEffectForTile (this, effect);
		}
		public void RemoveTerrainEffect(Board board, TerrainEffect effect) {
			board.RemoveEffectForTile (this, effect);
		}

		public TileObject GetContent(Board board){
			TileObject contents = board._GetTileObjectInternal (this);
			if (contents == null) {
				return null;
			}
			return contents;
		}
		public void SetContent(Board board, TileObject obj){
			board.SetObjectTile (obj, this);
		}
		public void ClearContent(Board board){
			board.ClearTile (this);
		}

		public ITile TileAt(int x, int y) {
			var maxX = Positions.GetLength (0);
			var maxY = Positions.GetLength (1);
			// Out-of-range coordinates give null rather than throwing, which direction and
			// neighbour lookups rely on at board edges.
			if (x < maxX && x >= 0 && y < maxY && y >= 0) {
				return Positions [x, y];
			}
			return null;
		}

		public void SetTileObject (Board board, TileObject value) {
			board.SetTileObject (this, value);
		}

		public int X { get; private set; }
		public int Y { get; private set; }

		public int Offset {
			get;
			protected set;
		}

		public double DefendingBonus { get; set; }

		public int RangeBonus { get; set; }


		public double HeightBonus { get; set; }

		public bool Movable { get; set; }
		public bool Hindering { get; set; }


		public int Height { get; set; }

		private ITile NextTile(int[] direction) {
			// Example with Offset 0: from (2,3), even, NorthEast goes to (3,3) and SouthEast to
			// (3,2); from (1,3), odd, they go to (2,4) and (2,3).
			var offset = ((X + Offset) % 2 == 0) ? -1 : 0;
			return TileAt (X + direction [0], Y + direction [1] + ((direction [0] != 0) ? offset : 0));
		}

		public int RangeFor(SimpleRanged unit) {
			return unit.Range;
		}
			
		public bool HasAdvantageOver(ITile tile) {
			return Height > tile.Height;
		}


		#region ITile implementation

		public bool Hinders (TileObject unit)
		{
			return Hindering;
		}

		#endregion

		#region ITile implementation

		public bool IsConnected (ITile otherTile)
		{
			return true;
		}

		#endregion

		#region ITile implementation

		public bool IsForest ()
		{
			
			// True only for a defending bonus below -0.01.
			return DefendingBonus < 0 - 0.01f;
		}

		public bool IsSwamp ()
		{
			return Hindering;
		}

		#endregion

		#region ITile implementation
		/// <summary>
		/// Parts are added only when non-zero: other bonus, height when this tile is higher, and
		/// absorbed from the target's defending bonus; damage 10 with HeightBonus 0.3 gives a
		/// height part of 3.
		/// </summary>
		public IEnumerable<DamagePart> DamageParts (ITile tile, int damage, double otherBonus = 0)
		{ 
			var parts = new List<DamagePart> ();
			if (otherBonus != 0) {
				parts.Add (new DamagePart (DamagePartType.Other, (int)Math.Round (otherBonus * damage)));
			}
			if (HasAdvantageOver (tile)) {
				parts.Add (new DamagePart (DamagePartType.Height, (int)Math.Round (HeightBonus * damage)));
			}
			if (tile.DefendingBonus != 0) {
				parts.Add (new DamagePart (DamagePartType.Absorbed, (int)Math.Round(tile.DefendingBonus * damage)));
			}
			return parts;
		}

		#endregion

		public ITile North() {
			return NextTile (NORTH);
		}

		public ITile NorthWest() {
			return NextTile (NORTH_WEST);
		}

		public ITile NorthEast() {
			return NextTile (NORTH_EAST);
		}

		public ITile South() {
			return NextTile (SOUTH);
		}

		public ITile SouthWest() {
			return NextTile (SOUTH_WEST);
		}

		public ITile SouthEast() {
			return NextTile (SOUTH_EAST);
		}

		public static bool NotNullFunc(ITile t) {
			return t != null;
		}


		public IList<ITile> Neighbors()
		{
			if (neighborsCache != null) {
				return neighborsCache;
			}
			var tile = this;
			// Same parity rule as NextTile, worked out once for all six directions.
			var offset = ((X + Offset) % 2 == 0) ? -1 : 0;
			// Create a connectivity array that dependes on the relative position of our tile
			// Question asked: "Is our tile in the way of the default connectivity? If so, offset it."
			var neighborArray = CONNECTIVITY.Select((int[] direction) => {
				return tile.TileAt (tile.X + direction [0], tile.Y + direction [1] + ((direction [0] != 0) ? offset : 0));
			}); 

			// Return the actual tiles that exist (there will be null tiles)
            neighborsCache = neighborArray.Where(NotNullFunc).ToArray();
			// Off-board neighbours come back from TileAt as null and were filtered out, so edge
			// tiles return fewer than six.
			return neighborsCache;
		}

		public override string ToString ()
		{
			return string.Format ("[Tile: X={0}, Y={1}]", X, Y);
		}
	}

}
