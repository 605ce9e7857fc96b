/*
 * Wraps another tile and forwards nearly every member to it, so a subclass can change chosen
 * behaviour by overriding the virtual members: Movable, RangeFor, HasAdvantageOver, Hinders and
 * IsConnected. Offset is held by the decorator itself, not read from the inner tile. IsForest and
 * DamageParts are worked out here instead of forwarded, so they use this decorator's
 * DefendingBonus, HeightBonus and HasAdvantageOver, which lets an override change damage.
 */
using System;
using BattleLogic.Units;
using System.Collections.Generic;
using BattleLogic.Effects;

namespace BattleLogic.Tiles
{
	[Serializable]
	public class TileDecorator : ITargetable, ITile, Immutable
	{
		protected ITile innerTile;

		public TileDecorator (ITile tile, int offset = 0)
		{
			innerTile = tile;
			// Offset is kept apart from the inner tile's, and nothing in this class reads it.
			Offset = offset;
		}

		#region ITargetable implementation
		public int X {get { return innerTile.X; }}

		public int Y {get { return innerTile.Y; }}


		#endregion
		public int Offset {
			get;
			protected set;
		}


		#region ITile implementation

		public TileObject GetContent (Board board){ return innerTile.GetContent(board); }


		public void SetContent (Board board, TileObject obj){ innerTile.SetContent(board, obj); }


		public void ClearContent (Board board){ innerTile.ClearContent(board); }



		/// <summary>
		/// Same test as Tile, on the forwarded defending bonus.
		/// </summary>
		public bool IsForest (){ return DefendingBonus < 0 - 0.01f; }
		public bool IsSwamp (){ return innerTile.IsSwamp(); }

		public double DefendingBonus {
			get {
				return innerTile.DefendingBonus;
			}

		}

		public double HeightBonus { get { return innerTile.HeightBonus; } }


		public virtual int RangeFor (SimpleRanged unit){ return innerTile.RangeFor(unit); }


		public virtual bool HasAdvantageOver (ITile tile){ return innerTile.HasAdvantageOver(tile); }



		public virtual bool Movable { get { return innerTile.Movable; } }

		public int Height {get { return innerTile.Height; }}

		public virtual bool Hinders (TileObject unit){ return innerTile.Hinders(unit); }


		public virtual bool IsConnected (ITile tile){ return innerTile.IsConnected(tile); }



		/// <summary>
		/// Same parts as Tile.DamageParts, but HasAdvantageOver goes through this object, so a
		/// subclass override changes whether a height part is added.
		/// </summary>
		public IEnumerable<DamagePart> DamageParts (ITile tile, int damage, double otherBonus = 0){ 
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



		/// <summary>
		/// Neighbours and direction lookups come from the inner tile, so they return the board's
		/// stored tiles, not this decorator.
		/// </summary>
		public IList<ITile> Neighbors (){ return innerTile.Neighbors(); }


		public ITile[,] Positions {
			get {
				return innerTile.Positions;
			}
		}

		public ITile TileAt (int x, int y){ return innerTile.TileAt(x, y);}


		public IEnumerable<TerrainEffect> TerrainEffects (Board board){ return innerTile.TerrainEffects(board); }


		public void AddTerrainEffect (Board board, TerrainEffect effect){ innerTile.AddTerrainEffect(board, effect); }


		public void RemoveTerrainEffect (Board board, TerrainEffect effect){ innerTile.RemoveTerrainEffect(board, effect); }


		public ITile North (){ return innerTile.North(); }


		public ITile NorthWest (){ return innerTile.NorthWest(); }


		public ITile NorthEast (){ return innerTile.NorthEast(); }


		public ITile South (){ return innerTile.South(); }


		public ITile SouthWest (){ return innerTile.SouthWest(); }


		public ITile SouthEast (){ return innerTile.SouthEast(); }
		#endregion
	}
}
