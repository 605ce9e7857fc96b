/*
 * Describes one board tile. It has grid coordinates and an offset, terrain traits such as height,
 * movability and connectivity, and defence and height bonuses. Its content and terrain effects are
 * read and changed through methods that take a Board argument. Neighbour lookups and TileAt move
 * across the shared Positions grid.
 */
using System.Collections.Generic;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic.Effects;

namespace BattleLogic.Tiles
{
	public interface ITile : ITargetable, Immutable
	{
        int X { get; }
        int Y { get; }
        int Offset { get; }
		bool Hinders(TileObject unit);
        bool Movable { get; }
        int Height { get; }
        bool IsConnected(ITile adjacentTile);
        bool IsForest();
        bool IsSwamp();
        IEnumerable<TerrainEffect> TerrainEffects(Board board);
        void AddTerrainEffect(Board board, TerrainEffect effect);
        void RemoveTerrainEffect(Board board, TerrainEffect effect);
        TileObject GetContent(Board board);
        void SetContent(Board board, TileObject obj);
        void ClearContent(Board board);
        double DefendingBonus{get;}
        double HeightBonus { get; }
        int RangeFor(SimpleRanged unit);
        bool HasAdvantageOver(ITile tile);
		/// <summary>
		/// otherBonus defaults to 0, so callers with no extra bonus can leave it out.
		/// </summary>
		IEnumerable<DamagePart> DamageParts(ITile to, int damage, double otherBonus=0);
		ITile[,] Positions{get;}
		IList<ITile> Neighbors();
		ITile North();
		ITile NorthWest();
		ITile NorthEast();
		ITile South();
		ITile SouthWest();
		ITile SouthEast();
		ITile TileAt(int x,int y);
    }

}
