/*
 * Wraps an ITile and forwards almost every member to it, so subclasses override only the virtual
 * parts, Movable, RangeFor, HasAdvantageOver, Hinders, IsConnected and TileType, to change how a
 * tile behaves. Position, height, bonuses, content, items and terrain effects all come from the
 * inner tile, so a decorator and the tile it wraps share one occupant. Offset is the exception:
 * the decorator keeps its own value from the constructor.
 */
using System.Collections.Generic;
using System;
using BattleLogic.Units;
using BattleLogic.Effects;

namespace BattleLogic.Tiles
{
	/// <summary>
	/// Decorator for Tile to give it extended functionality.
	/// </summary>
	public class TileDecorator : ITargetable, ITile
	{
		/// <summary>
		/// May itself be a decorator, in which case calls pass down the chain.
		/// </summary>
		protected ITile innerTile;

		public TileDecorator (ITile tile, int offset = 0)
		{
			innerTile = tile;
			Offset = offset;
		}

		public int X {
			get {
				return innerTile.X;
			}
		}

		public int Y {
			get {
				return innerTile.Y;
			}
		}

		/// <summary>
		/// Not forwarded: set from the constructor argument, which defaults to 0 whatever the inner
		/// tile's Offset is.
		/// </summary>
		public int Offset  {
			get;
			protected set;
		}

		public double SwampBonus {
			get {
				return innerTile.SwampBonus;
			}
		}

		public TileItem Item {
			get {
				return innerTile.Item;
			}
			set {
				innerTile.Item = value;
			}
		}



		public TileObject GetContent (Board board)
		{
			return innerTile.GetContent (board);
		}

		public void SetContent (Board board, TileObject obj)
		{
			innerTile.SetContent (board, obj);
		}

		public void ClearContent (Board board)
		{
			innerTile.ClearContent (board);
		}

		public double DefendingBonus {
			get {
				return innerTile.DefendingBonus;
			}
		}

		public double HeightBonus {
			get {
				return innerTile.HeightBonus;
			}
		}

		public virtual int RangeFor(SimpleRanged unit){

			return innerTile.RangeFor (unit);
		}

		public virtual bool HasAdvantageOver (ITile tile)
		{
			return innerTile.HasAdvantageOver (tile);
		}

		public virtual bool Movable {
			get {
				return innerTile.Movable;
			}
		}

		public int Height {
			get {
				return innerTile.Height;
			}
		}

		public virtual bool Hinders (TileObject unit)
		{
			return innerTile.Hinders (unit);
		}

		public virtual bool IsConnected (ITile tile)
		{
			return innerTile.IsConnected (tile);
		}

		public virtual TileType TileType {
			get {
				return innerTile.TileType;
			}
		}

		/// <summary>
		/// Builds the damage breakdown against the target tile: an optional other part, a height
		/// part, the target's absorbed share, swamp damage and magical aura reductions. With damage
		/// 10 and HeightBonus 0.3 the height part is 3.
		/// </summary>
		public IEnumerable<DamagePart> DamageParts (Board board, ITile tile, int damage, DamageType type, double otherBonus = 0)  
		{
			var parts = new List<DamagePart> ();
			if (otherBonus != 0) {
				parts.Add (new DamagePart (DamagePartType.Other, (int)Math.Round (otherBonus * damage)));
			}
			// Calls the virtual method on this decorator, so overrides such as TowerTile's take
			// effect, while HeightBonus still comes from the inner tile.
			if (HasAdvantageOver (tile)) {
				parts.Add (new DamagePart (DamagePartType.Height, (int)Math.Round (HeightBonus * damage)));
			}
			if (tile.DefendingBonus != 0) 
			{
				parts.Add (new DamagePart (DamagePartType.Absorbed, (int)Math.Round (tile.DefendingBonus * damage)));
			}
			// Adds a swamp part only when the target reports the Swamp type, even if its
			// SwampBonus is zero.
			if (tile.TileType == TileType.Swamp)
			{
				parts.Add(new DamagePart(DamagePartType.SwampDamage, (int)Math.Round(tile.SwampBonus * damage)));
			}
			if (type == DamageType.Magical)
			{
				foreach (TerrainEffect effect in tile.TerrainEffects(board))
				{
					var auraEffect = effect as MagicalAuraEffect;
					// Reads the occupant of the target tile, so the target must hold an object
					// whenever a magical aura effect is on it.
					if (auraEffect != null && auraEffect.Owner.Owner == tile.GetContent(board).Owner)
					{
						// A negative part: damage 10 with Bonus 0.2 gives -2, truncated toward
						// zero rather than rounded.
						parts.Add(new DamagePart(DamagePartType.MagicalAura, (int)-(damage * auraEffect.Bonus)));
					}
				}
			}
			return parts;

		}

		/// <summary>
		/// Shares the inner tile's neighbor list.
		/// </summary>
		public List<ITile> Neighbors(){
			return innerTile.Neighbors ();
		}

		public ITile[,] Positions
		{
			get 
			{
				return innerTile.Positions;
			}
		}

		public ITile TileAt (int x, int y)
		{
			return innerTile.TileAt (x, y);
		}

		public void OnObjectPlaced (TileObject tileObject)
		{
			innerTile.OnObjectPlaced (tileObject);
		}

		public IEnumerable<TerrainEffect> TerrainEffects (Board board)
		{
			return innerTile.TerrainEffects (board);
		}

		public void AddTerrainEffect (Board board, TerrainEffect effect)
		{
			innerTile.AddTerrainEffect (board, effect);
		}

		public void RemoveTerrainEffect (Board board, TerrainEffect effect)
		{
			innerTile.RemoveTerrainEffect (board, effect);
		}

        public ITile North()
        {
			return innerTile.North ();
        }

        public ITile NorthWest()
        {
			return innerTile.NorthWest ();
        }

        public ITile NorthEast()
        {
			return innerTile.NorthEast ();
        }

        public ITile South()
        {
			return innerTile.South ();
        }

        public ITile SouthWest()
        {
			return innerTile.SouthWest ();
        }

        public ITile SouthEast()
        {
			return innerTile.SouthEast ();
        }
    }
}
