/*
 * Maps each logic BaseUnit to its view, unit, definition, result and portrait, and maps each
 * player index to a BaseHeroPlayer and then to its PlayerView; tile items map to their views in
 * the same way.
 */
using System;
using System.Collections.Generic;
using BattleExtension;
using BattleExtension.Configuration;
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleView.Players;
using BattleView.UIStateMachine;

namespace BattleView
{
    // Gives the battle's views of the logic's units, players and tile items, and makes and removes them.
    public interface IViewDataSourceDelegate
    {
        UnitView GetUnitView(BaseUnit unit);
        IUnit GetUnit(BaseUnit unit);
        IUnitDefinition GetUnitDefinition(BaseUnit unit);
        UnitResult GetUnitResult(BaseUnit unit);
        RegimentCoreGamePortraitWidget GetUnitPortrait(BaseUnit unit);
        BaseHeroPlayer GetPlayer(int index);
        PlayerView GetPlayerView(BaseHeroPlayer player);
        TileItemView GetTileItemView(TileItem tileItem);
        IEnumerable<TileItemView> GetTileItemViews();
        void RemoveUnit(BaseUnit unit);
        void RemoveTileItem(TileItem tileItem);
        /// <summary>
        /// Returns nothing: the new UnitView reaches the caller only through unitLoadedCallback, so
        /// code that needs the view must continue inside that callback.
        /// </summary>
        void CreateUnitView(SpawnContext context, BaseHeroPlayer player, BaseUnit baseUnit, ITile tile, Action<UnitView> unitLoadedCallback);
        void StopInputs();
    }
}
