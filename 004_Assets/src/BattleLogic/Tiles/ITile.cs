/*
 * One board tile, a targetable and Immutable position. It exposes fixed traits: coordinates,
 * offset, height, movability, tile type and combat bonuses. Content and terrain effects are read
 * and changed only with a Board argument. Neighbor lookups walk the shared Positions grid, and
 * DamageParts splits an attack from this tile to another into DamagePart pieces.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Effects;
using BattleLogic.Units;

namespace BattleLogic.Tiles {
    public interface ITile : ITargetable, Immutable {
        int X { get; }
        int Y { get; }
        int Offset { get; }
        /// <summary>
        /// Unlike most members, Item has a setter.
        /// </summary>
        TileItem Item { get; set; }

        bool Hinders(TileObject unit);

        bool Movable { get; }

        int Height { get; }

        bool IsConnected(ITile adjacentTile);

        TileType TileType { get; }

        /// <summary>
        /// These members and the content ones below take a Board, unlike X, Y, Height or TileType.
        /// </summary>
        IEnumerable<TerrainEffect> TerrainEffects(Board board);
        void AddTerrainEffect(Board board, TerrainEffect effect);
        void RemoveTerrainEffect(Board board, TerrainEffect effect);

        TileObject GetContent(Board board);
        void SetContent(Board board, TileObject obj);
        void ClearContent(Board board);

        double DefendingBonus { get; }
        double HeightBonus { get; }
        double SwampBonus { get; }
        int RangeFor(SimpleRanged unit);
        bool HasAdvantageOver(ITile tile);

        /// <summary>
        /// otherBonus defaults to 0, so callers without an extra bonus may leave it out.
        /// </summary>
        IEnumerable<DamagePart> DamageParts(Board board, ITile to, int damage, DamageType damageType, double otherBonus = 0);

        /// <summary>
        /// The same ITile[,] grid is passed to ITileFactory.GetTile when tiles are built.
        /// </summary>
        ITile[,] Positions { get; }

        /// <summary>
        /// Six directional lookups; TileRotation likewise has six directions before Count.
        /// </summary>
        List<ITile> Neighbors();
        ITile North();
        ITile NorthWest();
        ITile NorthEast();
        ITile South();
        ITile SouthWest();
        ITile SouthEast();
        /// <summary>
        /// TileAt looks up any coordinate on the grid, not only adjacent ones.
        /// </summary>
        ITile TileAt(int x, int y);

        void OnObjectPlaced(TileObject tileObject);
    }
}
