/*
 * Wraps the level list. Init configures the cell data source and reloads the scroll view, and
 * SelectLevel scrolls to a level and highlights it.
 */
using System;
using UnityEngine;

using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Screens.BrigandIsland.Widgets
{

    public class BrigandIslandLevelsWidget : UIWidget<BrigandIslandLevelsWidget>
    {
        public BrigandIslandLevelsCellDataSource CellDataSource;
        public UIScrollTableView ScrollView;

        public void Init(IUnityResourceInstantiator instantiator, IPVSEPresenter presenter, bool isLock, System.Action<IPVSELevelPresenter> onSelect)
        {
            CellDataSource.Init(ScrollView, instantiator, presenter, isLock, onSelect);
            ScrollView.Reload(false);
        }

        public void SelectLevel(IPVSELevelPresenter last, bool animated)
        {
            if (last != null)
            {
                // Level numbers are 1-based text, so level '5' scrolls to index 4. A null level
                // clears the selection without scrolling.
                int lastIndex = int.Parse(last.LevelNumber) - 1;

                ScrollView.ScrollToIndex(lastIndex, animated);
                CellDataSource.SelectedIndex = lastIndex;
            }
            else
            {
                CellDataSource.SelectedIndex = -1;
            }
        }
    }
}
