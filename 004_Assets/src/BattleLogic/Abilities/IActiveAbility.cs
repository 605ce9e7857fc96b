/*
 * Abilities a unit uses actively. The ability lists the actions it can cast from a tile, the
 * targets it can reach and the tiles it threatens. It can also build one action from a tile toward
 * several tiles, predict minimum damage per unit and be spent with Use.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities {
    public interface IActiveAbility : IAbility, IEventAwareAbilty {
        IEnumerable<TileObjectAction> CastsFrom(ITile tile, Board board);

        IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board);

        IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board);

        TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board);

        /// <summary>
        /// Keyed by unit, so each unit on the board gets at most one prediction.
        /// </summary>
        Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board);

        void Use();
    }
}
