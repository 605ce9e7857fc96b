/*
 * Data source that feeds island level cells to the scrolling table view. It reports one cell per
 * level of the island presenter, dequeues or instantiates a cell for each index and binds it to
 * that level. It also tracks the selected index so the highlight survives cell reuse. A click on a
 * cell turns its level number into an index, moves the selection, and then forwards the level to
 * the callback given in Init, which must run before any cells are requested.
 */
using System;
using UnityEngine;

using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Screens.BrigandIsland.Widgets
{
    public class BrigandIslandLevelsCellDataSource : AUITableViewCellSource
    {
        public BrigandIslandCell cellPrefab;

        private IPVSEPresenter pvsePresenter;
        private IUnityResourceInstantiator _instantiator;
        private UIScrollTableView _scrollView;
        private System.Action<IPVSELevelPresenter> _onSelect;
        private bool _isLock;
        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        private int selectedIndex = -1;

        public void SetPresenter(IPVSEPresenter presenter)
        {
            pvsePresenter = presenter;
        }

        public void Init(UIScrollTableView scrollView, IUnityResourceInstantiator instantiator, IPVSEPresenter presenter, bool isLock, System.Action<IPVSELevelPresenter> onSelect)
        {
            _instantiator = instantiator;
            _scrollView = scrollView;
            SetPresenter(presenter);
            _onSelect = onSelect;
            _isLock = isLock;
        }

        #region implemented abstract members of AUITableViewCellSource

        public override int GetNumCells()
        {
            if (pvsePresenter != null)
            {
                return pvsePresenter.NumLevels;
            }
            // Reports zero cells while no presenter is set.
            return 0;
        }

        public override float GetHeightForCellAtIndex(int index)
        {
            if (cellPrefab != null)
            {
                return cellPrefab.Widget.width;
            }

            return 1f;
        }

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            // Only cells the scroll view currently returns are updated; an off-screen selection is
            // restored when GetCellAtIndex builds that cell. Any negative value clears the
            // selection.
            set
            {
                BrigandIslandCell cell = null;

                // unselect last cell if visible
                if (selectedIndex >= 0)
                {
                    cell = _scrollView.GetCellAtIndex(selectedIndex) as BrigandIslandCell;
                    if (cell != null)
                    {
                        cell.ShowSelected(false);
                    }
                }

                // set new cell index
                selectedIndex = value;

                // select cell if visible
                if (selectedIndex >= 0)
                {
                    cell = _scrollView.GetCellAtIndex(selectedIndex) as BrigandIslandCell;
                    if (cell != null)
                    {
                        cell.ShowSelected(true);
                    }
                }
            }
        }

        private void HandleOnCellSelected(IPVSELevelPresenter level)
        {
            // Level numbers are treated as 1-based text, so level '3' maps to index 2. A
            // non-numeric level number makes int.Parse throw.
            int index = int.Parse(level.LevelNumber) - 1;

            SelectedIndex = index;

            _onSelect(level);
        }

        public override IUITableViewCell GetCellAtIndex(UIScrollTableView scrollView, int index)
        {
            BrigandIslandCell result = scrollView.DequeueCellWithReuseIdentifier(BrigandIslandCell.ClassReuseIdentifier) as BrigandIslandCell;

            if (result == null)
            {
                // When no reusable cell is queued, a fresh instance is made.
                result = _instantiator.GetInstance<BrigandIslandCell>();
            }

            if (result != null)
            {
                IPVSELevelPresenter level = pvsePresenter.GetLevel(index);
                result.Show(level, scrollView, _isLock, HandleOnCellSelected);
                // Reapplies the highlight, because Show clears it on every bind.
                if (index == selectedIndex)
                {
                    result.ShowSelected(true);
                }
            }
            return result;
        }
        #endregion
    }

}
