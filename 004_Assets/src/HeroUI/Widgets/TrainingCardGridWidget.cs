/*
 * Shows a regiment's upgrade sets as a scrolling list of cards, one cell per set, and passes card
 * events on to whoever subscribes. Show sorts the sets, sets each card's starting expanded state
 * and reloads the scroll view. The scroll view then pulls cell counts, heights and cells back
 * through the GetNumCells, GetHeightForCellAtIndex and GetCellAtIndex overrides. The sorted array
 * and the expanded-state array share indices, so both must be rebuilt together whenever the sets
 * change. Scroll and single-set reload requests that arrive while a reload is running are queued
 * and run once it ends.
 */
using System.Collections.Generic;
using System.Linq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.DrillSergeant;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class TrainingCardGridWidget : AUITableViewCellSource, IWidgetClickObserver<TrainingCardSetWidget>
    {
        public UIScrollTableView scrollView;
        public TrainingCardSetWidget CellPrefab;
        public int cellPadding;

        /// <summary>
        /// Click observers are combined into one multicast delegate, and RegisterClickObserver and
        /// UnregisterClickObserver add to it or remove from it.
        /// </summary>
        private System.Action<TrainingCardSetWidget> _onClick;
        private System.Action<IRegimentUpgradeSetPresenter, IRegimentUpgradeSetItemPresenter> _onUpgradeStart;
        private System.Action<IRegimentUpgradeSetPresenter> _onFinishUpgradeSet;
        private IRegimentUpgradeSetPresenter[] _sortedUpgradeSets;
        private IRegimentPresenter _regiment;
        private IUnityResourceInstantiator _uiFactory;
        /// <summary>
        /// Parallel to _sortedUpgradeSets: entry i says whether the card at sorted index i is
        /// expanded, and it drives that cell's height.
        /// </summary>
        private bool[] _expandedState;
        private IViewPresenter viewPresenter;
        /// <summary>
        /// Holds requests made while _currentlyReloadingContent is true, so they run against the
        /// rebuilt cells rather than the ones being torn down.
        /// </summary>
        private Queue<System.Action> _queuedActionsForAfterReloading = new Queue<System.Action>();
        private bool _currentlyReloadingContent;

        public System.Action<IRegimentUpgradeSetPresenter, IRegimentUpgradeSetItemPresenter> _OnUpgradeSelected
        {
            get { return _onUpgradeStart; }
            set { _onUpgradeStart = value; }
        }

        public System.Action<IRegimentUpgradeSetPresenter> _OnFinishUpgradeSet
        {
            get { return _onFinishUpgradeSet; }
            set { _onFinishUpgradeSet = value; }
        }

        /// <summary>
        /// Reloads with true, where ReloadCards passes false, and it does not touch the scroll
        /// position or the pending queue.
        /// </summary>
        public void ReloadSetStates()
        {
            scrollView.Reload(true);
        }

        public void Show(IUnityResourceInstantiator uiFactory, IViewPresenter viewPresenter,
            IRegimentPresenter regiment, bool resetPosition)
        {
            var sets = regiment.UpgradeSets;

            _uiFactory = uiFactory;
            this.viewPresenter = viewPresenter;
            _sortedUpgradeSets = SortSets(sets);
            
            // Sets that are already Open start expanded and all others start collapsed, for
            // example states [Open, Locked] give [true, false].
            _expandedState = _sortedUpgradeSets.Select(upgradeSet => upgradeSet.State == UpgradeSetState.Open).ToArray();
            _regiment = regiment;

            ReloadCards(resetPosition);
        }

        /// <summary>
        /// The flag stays true only while the scroll view rebuilds, so requests made in that window
        /// are queued. The automatic scroll to a green dot runs first, and queued requests run
        /// afterwards, so a queued ScrollToRunningUpgrade wins over it.
        /// </summary>
        private void ReloadCards(bool resetPosition)
        {
            _currentlyReloadingContent = true;
            
            scrollView.Reload(false);
            if (resetPosition)
                scrollView.ResetPosition();
            else
            {
                scrollView.InvalidateBounds();
                scrollView.RestrictWithinBounds(false);
            }
            _currentlyReloadingContent = false;

            ScrollToFirstGreenDot();
            
            // Items are dequeued one at a time, so anything added to the queue during this loop
            // also runs before the method returns.
            while (_queuedActionsForAfterReloading.Count > 0)
            {
                var queuedTask = _queuedActionsForAfterReloading.Dequeue();
                queuedTask();
            }
        }

        public void ScrollToRunningUpgrade()
        {
            if (_currentlyReloadingContent)
                _queuedActionsForAfterReloading.Enqueue(ScrollToRunningUpgradeInternal);
            else
                ScrollToRunningUpgradeInternal();
        }

        private void ScrollToRunningUpgradeInternal()
        {
            // -1 means no set has a running upgrade, and in that case the view is left where it
            // is.
            int firstRunning = -1;
            for (var i = 0; i < GetNumCells(); ++i)
            {
                var set = _sortedUpgradeSets[i];
                if (set.HasUpgradeRunning)
                {
                    firstRunning = i;
                    break;
                } 
            }

            if (firstRunning >= 0)
                scrollView.ScrollToIndex(firstRunning, true);
        }

        /// <summary>
        /// Picks a target in two passes. The first takes the first set that is claimable or has
        /// available upgrades. The second replaces it with the first set that has a running
        /// upgrade, unless the first pass found a claimable set. Example: sets [available, running]
        /// end on index 1, while [claimable, running] stay on index 0.
        /// </summary>
        public void ScrollToFirstGreenDot()
        {
            int firstGreenDot = -1;
            for (var i = 0; i < GetNumCells(); ++i)
            {
                var set = _sortedUpgradeSets[i];
                if (set.IsClaimable)
                {
                    firstGreenDot = i;
                    break;
                }
                
                if (set.HasAvailableUpgrades)
                {
                    firstGreenDot = i;
                    break;
                } 
            }

            for (var i = 0; i < GetNumCells(); ++i)
            {
                var set = _sortedUpgradeSets[i];
                if (set.HasUpgradeRunning)
                {
                    if (firstGreenDot == -1 || !_sortedUpgradeSets[firstGreenDot].IsClaimable)
                    {
                        firstGreenDot = i;
                        break;
                    }
                }
            }

            if (firstGreenDot >= 0)
                scrollView.ScrollToIndex(firstGreenDot, true);
        }


        public void RegisterClickObserver(System.Action<TrainingCardSetWidget> action)
        {
            _onClick += action;
        }

        public void UnregisterClickObserver(System.Action<TrainingCardSetWidget> action)
        {
            _onClick -= action;
        }

        private void NotifyObservers(TrainingCardSetWidget widgetClicked)
        {
            if (_onClick != null)
                _onClick(widgetClicked);
        }

        public void HandleOnClicked(TrainingCardSetWidget widget)
        {
            NotifyObservers(widget);
        }

        public void OnUpgradeSelected(
            IRegimentUpgradeSetPresenter upgradeSet,
            IRegimentUpgradeSetItemPresenter upgradeSetItem)
        {
            if (_onUpgradeStart != null)
                _onUpgradeStart(upgradeSet, upgradeSetItem);
        }

        public void OnFinishUpgradeSet(IRegimentUpgradeSetPresenter upgradeSet)
        {
            if (_onFinishUpgradeSet != null)
                _onFinishUpgradeSet(upgradeSet);
        }

        /// <summary>
        /// Enumerable.OrderBy is stable, so each later sort keeps the earlier order among ties. The
        /// result is claimable sets first, then ordered by State, then by SortId. Example: SortId 2
        /// claimable, SortId 1 Open and SortId 3 Open give the order 2, 1, 3. The result is also
        /// stored in the field, so the caller's assignment stores the same array again.
        /// </summary>
        private IRegimentUpgradeSetPresenter[] SortSets(IEnumerable<IRegimentUpgradeSetPresenter> sets)
        {
            var setsSortedById = from s in sets orderby s.SortId select s;
            var setsSortedByState = from s in setsSortedById orderby s.State select s;
            var finishedSetsFirst = from s in setsSortedByState orderby s.IsClaimable descending select s;

            _sortedUpgradeSets = finishedSetsFirst.ToArray();
            return _sortedUpgradeSets;
        }

        /// <summary>
        /// Called by a cell when its expanded state changes. Without animation only the stored
        /// state changes, and the new height is used at the next layout.
        /// </summary>
        public void OnExpandedChanged(int index, bool expanded, bool animated)
        {
            _expandedState[index] = expanded;

            if (animated)
                scrollView.AnimateCellSizeChanged(index, GetHeightForCellAtIndex(index), 0.3f);
        }

        /// <summary>
        /// Defers the reload while the list is being rebuilt, capturing upgrade and reason in the
        /// queued lambda.
        /// </summary>
        public void ReloadSetOfItem(IRegimentUpgradeSetItemPresenter upgrade, SetCellReloadReason reason = SetCellReloadReason.Other)
        {
            if (_currentlyReloadingContent)
                _queuedActionsForAfterReloading.Enqueue(() => ReloadSetOfItemInternal(upgrade, reason));
            else
                ReloadSetOfItemInternal(upgrade, reason);
        }
        
        private void ReloadSetOfItemInternal(IRegimentUpgradeSetItemPresenter upgrade, SetCellReloadReason reason = SetCellReloadReason.Other)
        {
            if (_sortedUpgradeSets != null)
            {
                for (int i = 0; i < _sortedUpgradeSets.Length; ++i)
                {
                    // A set is found by comparing its Id with the item's UpgradeSetId, and every
                    // match is refreshed.
                    if (_sortedUpgradeSets[i].Id == upgrade.UpgradeSetId)
                    {
                        // Only a cell that the scroll view returns for index i as a
                        // TrainingCardSetWidget is refreshed, and any other index is skipped.
                        var itemCell = scrollView.GetCellAtIndex(i) as TrainingCardSetWidget;
                        if (itemCell != null)
                        {
                            itemCell.Show(_sortedUpgradeSets[i], i, _regiment, this);
                            itemCell.SetExpandedState(_expandedState[i], false);
                            
                            if (reason == SetCellReloadReason.UpgradeFinished)
                                itemCell.ShowUpgradeFinishedAnimation(upgrade);

                            scrollView.AnimateCellSizeChanged(i, GetHeightForCellAtIndex(i), 0.3f);
                        }
                    }
                }
            }
        }

        public override int GetNumCells()
        {
            if (_sortedUpgradeSets == null)
                return 0;
            
            return _sortedUpgradeSets.Length;
        }

        /// <summary>
        /// An expanded cell takes the height for its case and subtracts 5 from the padding, while a
        /// collapsed cell adds the full padding. Example: with cellPadding 10 and ExpandedSize 300,
        /// an expanded unlocked, non-claimable set gives 305, and a CollapsedSize of 80 gives 90.
        /// </summary>
        public override float GetHeightForCellAtIndex(int index)
        {
            if (_expandedState[index])
            {
                IRegimentUpgradeSetPresenter set = _sortedUpgradeSets[index];
                if (set.IsClaimable)
                    return CellPrefab.ClaimableSize + cellPadding - 5;
                if (set.State == UpgradeSetState.Locked)
                    return CellPrefab.ExpandedWithRequirementSize + cellPadding - 5;
                else
                    return CellPrefab.ExpandedSize + cellPadding - 5;
            }
            return CellPrefab.CollapsedSize + cellPadding;
        }

        public override IUITableViewCell GetCellAtIndex(UIScrollTableView scrollView, int index)
        {
            // An index past the end falls back to the first set, so no out-of-range index reaches
            // the arrays below.
            if (index >= _sortedUpgradeSets.Length)
                index = 0;

            var cell = scrollView.DequeueCellWithReuseIdentifier(TrainingCardSetWidget.ClassReuseIdentifier) as TrainingCardSetWidget;
            // Handlers are wired only when a new cell is created. A reused cell keeps the
            // subscriptions it already has, so they are not added twice.
            if (cell == null)
            {
                cell = _uiFactory.GetInstance<TrainingCardSetWidget>();
                cell.Init(_uiFactory, viewPresenter);
                cell._OnUpgradeSelected += OnUpgradeSelected;
                cell._OnFinishUpgradeSet += OnFinishUpgradeSet;
                cell._OnExpandedChanged += OnExpandedChanged;
            }
            // Every cell, new or reused, is filled with the set at this index and takes its stored
            // expanded state without animation.
            cell.Show(_sortedUpgradeSets[index], index, _regiment, this);
            cell.SetExpandedState(_expandedState[index], false);

            return cell;
        }
    }
}
