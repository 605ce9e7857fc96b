using BattleLogic.Effects;
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Units;

namespace BattleLogic.Tiles
{
    /// <summary>
    /// General tile implementation.
    /// </summary>
    [Serializable]
    public class Tile : ITargetable, ITile
    {
        /// <summary>
        /// Positions of tiles on the board. Tile contains references to its neighbours.
        /// </summary>
        public ITile[,] Positions { get; private set; }


        public TileItem Item {get; set;}

        public TileType TileType {get; private set;}

		public IEnumerable<TerrainEffect> TerrainEffects (Board board)
        {
			return board.GetEffectsForTile (this);
        }

		public void AddTerrainEffect (Board board, TerrainEffect effect)
		{
			board.AddEffectForTile (this, effect);
		}

		public void RemoveTerrainEffect (Board board, TerrainEffect effect)
		{
			board.RemoveEffectForTile(this, effect);
		}
			

        public TileObject GetContent(Board board)
        {
			var content = board._GetTileObjectInternal (this);
            if (content == null)
                return null;
			return content;
        }

        /// <summary>
        /// The item is consumed on the first placement. Clearing it stops later placements from
        /// triggering it again.
        /// </summary>
        public void OnObjectPlaced (TileObject tileObject)
        {
            if (Item != null)
            {
                Item.ExecuteFor(tileObject);
                Item = null;
            }
            
        }

		public void SetContent(Board board, TileObject obj)
        {
			board.SetObjectTile(obj, this);
        }

		public void ClearContent(Board board)
        {
			board.ClearTile(this);
        }
            
        /// <summary>
        /// Returns null for coordinates outside the grid instead of throwing, so callers can probe
        /// neighbours at the board edge.
        /// </summary>
        public ITile TileAt(int x, int y)
        {
            var w = Positions.GetLength(0);
            var h = Positions.GetLength(1);

            if (x < w && x >= 0 && y < h && y >= 0)
            {
                return Positions[x, y];
            }
            return null;
        }
            
		public void SetTileObject(Board board, TileObject value) 
		{
			board.SetTileObject(this, value);
		}
            
        /// <summary>
        /// X coordinate of the tile on board.
        /// </summary>
        public int X { get; private set; }

        /// <summary>
        /// Y coordinate of the tile on board.
        /// </summary>
        public int Y { get; private set; }

        /// <summary>
        /// Offset relevant for heroes
        /// </summary>
        public int Offset { get; protected set;}
            
        /// <summary>
        /// Part of the damage absorbed when an object rests on the tile.
        /// </summary>
        public double DefendingBonus { get; set;}
            
        /// <summary>
        /// Attack range bonus that is applied when object attacks or casts from this tile.
        /// </summary>
        public int RangeBonus { get; set; }

        /// <summary>
        /// Height bonus if an objects rests on a height level 1 higher  than the other.
        /// </summary>
        public double HeightBonus { get; set; }

        /// <summary>
        /// Value indicating if an object can pass through this tile.
        /// </summary>
		public bool Movable { get; set; }

		/// <summary>
		/// Value indicating if another unit can way trough this tile
		/// </summary>
		public bool Hindering { get; set; }

		/// Tile height.
		public int Height { get; set; }

		/// Swamp damage bonus for a unit on the tile
		public double SwampBonus  { get; set; }

		// helpers for Neighbors
		private static int[] NORTH = new int[]{0,1};
		private static int[] SOUTH = new int[]{0,-1};
		private static int[] SOUTH_EAST = new int[]{1,0};
		private static int[] NORTH_EAST = new int[]{1,1};
		private static int[] SOUTH_WEST = new int[]{-1,0};
		private static int[] NORTH_WEST = new int[]{-1,1};
		private List<ITile> neighborsCache;

		/// <summary>
		/// Column parity sets the diagonal shift. Example with Offset 0: from (2,5), NorthEast is
		/// (3,5); from (3,5), NorthEast is (4,6).
		/// </summary>
		ITile NextTile(int[] direction){
			int offset;
            if ((X + Offset) % 2 == 0)
                offset = -1;
            else
                offset = 0;
		    return TileAt(X + direction[0], Y + direction[1] + (direction[0] == 0 ? 0 : offset) );

		}

		/// <summary>
		/// A plain tile adds no range. RangeBonus is not applied here.
		/// </summary>
		public int RangeFor(SimpleRanged unit)
		{
			return unit.Range;
		}

        /// <summary>
        /// The comparison is strict, so equal heights give no height bonus.
        /// </summary>
        public bool HasAdvantageOver(ITile tile)
        {
            return  Height > tile.Height;
        }

        public bool Hinders(TileObject unit)
        {
            return Hindering;
        }

        /// <summary>
        /// A plain tile connects to every tile. Bridge and tower decorators narrow this.
        /// </summary>
        public bool IsConnected(ITile otherTile)
        {
            return true;
        }

		/// <summary>
		/// Bonuses are fractions of the damage, rounded to int. Example: damage 10, HeightBonus 0.3
		/// gives a Height part of 3.
		/// </summary>
		public IEnumerable<DamagePart> DamageParts(Board board, ITile tile, int damage, DamageType type, double otherBonus = 0)
		{
			var parts = new List<DamagePart> ();
			 if (otherBonus != 0) {
				parts.Add (new DamagePart (DamagePartType.Other, (int)Math.Round (otherBonus * damage)));
			}
			 if (HasAdvantageOver (tile)) {
				parts.Add (new DamagePart (DamagePartType.Height, (int)Math.Round (HeightBonus * damage)));
			}
			 if (tile.DefendingBonus != 0) 
			 {
				parts.Add (new DamagePart (DamagePartType.Absorbed, (int)Math.Round (tile.DefendingBonus * damage)));
			}
			 if (tile.SwampBonus != 0)
			 {
				 parts.Add(new DamagePart(DamagePartType.SwampDamage, (int)Math.Round(tile.SwampBonus * damage)));
			 }
			if (type == DamageType.Magical)
			{
				foreach (TerrainEffect effect in tile.TerrainEffects (board))
				{
					var auraEffect = effect as MagicalAuraEffect;
					// For magical damage with a MagicalAuraEffect on the target tile, the target
					// tile must hold an object, because its Owner is read.
					if (auraEffect != null && auraEffect.Owner.Owner == tile.GetContent(board).Owner)
					{
						// The aura part is negative and truncated rather than rounded. Example:
						// damage 10, Bonus 0.25 gives -2.
						parts.Add(new DamagePart(DamagePartType.MagicalAura, (int)-(damage*auraEffect.Bonus)));
					}
				}
			}
			return parts;
		}

		#region Relative tiles

		/// <summary>
		/// Gets a tile to the north from current tile
		/// </summary>
		public ITile North() {
			return NextTile(NORTH);
		}

        public ITile NorthWest()
        {
			return NextTile(NORTH_WEST);

        }

        public ITile NorthEast()
        {
			return NextTile(NORTH_EAST);

        }
        public ITile South()
        {
			return NextTile(SOUTH);

        }
        public ITile SouthWest()
        {
			return NextTile(SOUTH_WEST);

        }
        public ITile SouthEast()
        {
			return NextTile(SOUTH_EAST);

        }
			
		static public bool NotNullFunc(ITile t) {
			return t != null;
		}
			
		public List<ITile> Neighbors()
		{
		    // The cache is built on the first call and never cleared, so changes to Positions
		    // after that call are not reflected.
		    if (neighborsCache != null) return neighborsCache;
		
		    // This must apply the same parity rule as NextTile, or Neighbors and the
		    // single-direction methods will disagree.
		    int offset = ((X + Offset) % 2 != 0) ? 0 : -1;

		    neighborsCache = CONNECTIVITY
		        .Select(direction => TileAt(
					X + direction[0], // Adding X from direction
		            Y + direction[1] + (direction[0] == 0 ? 0 : offset)))
		        .Where(NotNullFunc)
		        .ToList();

		    return neighborsCache;

		}
		#endregion

		public override string ToString ()
		{
			return string.Format ("[Tile: X={0}, Y={1}]", X, Y);
		}

		/// <summary>
		/// The order of this array sets the order of the list returned by Neighbors.
		/// </summary>
		private static int[][] CONNECTIVITY = {
			NORTH,
			NORTH_WEST,
			NORTH_EAST,
			SOUTH_WEST,
			SOUTH_EAST,
			SOUTH
		};

		#region Constructors
		/// <summary>
		/// Defaults: movable, not hindering, height 0, no defending bonus, HeightBonus 0.3,
		/// TileType Plain.
		/// </summary>
		public Tile(ITile[,] positions, int x, int y, int offset = 0)
		{
			X = x;
			Y = y;
		    Positions = positions;
			Movable = true;
			DefendingBonus = 0.0;
			Offset = offset;
			HeightBonus = 0.3;
			TileType = TileType.Plain;

		}

		/// <summary>
		/// The base constructor sets the defaults first, then every value is overwritten from the
		/// arguments.
		/// </summary>
		public Tile(ITile[,] positions, int x, int y, TileType type, bool movable, bool hindering, int height, double defendingBonus, double heightBonus = 0.3, int offset = 0) : this(positions, x, y, offset)
		{
			Movable = movable;
			Hindering = hindering;
			DefendingBonus = defendingBonus;
			Height = height;
			HeightBonus = heightBonus;
			TileType = type;
		}
		#endregion

	}

}
