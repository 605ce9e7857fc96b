/*
 * Builds the view for a tile item on a tile view. The finished TileItemView is handed to onLoad
 * instead of being returned.
 */
using System;
using BattleExtension;
using BattleExtension.Configuration;
using BattleLogic;
using BattleLogic.Tiles;
using BattleView;

namespace BattleView {
    public interface ITileItemViewFactory {
        void BuildView(TileItem item, TileView tileView, IItemData itemData, Action<TileItemView> onLoad);
    }
}
