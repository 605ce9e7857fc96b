/*
 * A reusable list cell for one upgrade set. Init must run before Show, which fills the labels,
 * rebuilds one item widget per upgrade and replaces the click observer with the given one.
 * Clicking the header toggles ExpandedContent and reports the index, the new state and the
 * animation flag through _OnExpandedChanged. Item clicks and the finish button are forwarded with
 * this set to the other two callbacks. The item widgets belong to this cell and are disposed on
 * each Show and on Dispose.
 */
using System.Collections.Generic;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    // A cell of the drill sergeant's list: one upgrade set with its state, opened to show its training cards.
    public class TrainingCardSetWidget : UIWidget<TrainingCardSetWidget>, IUITableViewCell, IWidgetClickObserver<TrainingCardSetItemWidget>
    {
        /// <summary>
        /// Every instance reports this single identifier, so any cell of this type can be reused
        /// for any upgrade set.
        /// </summary>
        public static readonly string ClassReuseIdentifier = "TrainingCardSetWidget";
        public string ReuseIdentifier { get { return ClassReuseIdentifier; } }
        public global::UIWidget Widget { get { return gameObject.GetComponent<global::UIWidget>(); } }

        public UILabel NameLabel;
        public UISprite StateIcon;
        public UILabel RequiredLevelLabel;
        public GameObject ExpandedContent;
        public UIGrid ItemsGrid;
        public GameObject FinishButton;

        public float CollapsedSize;
        public float ExpandedSize;
        public float ExpandedWithRequirementSize;
        public float ClaimableSize;

        public System.Action<IRegimentUpgradeSetPresenter, IRegimentUpgradeSetItemPresenter> _OnUpgradeSelected;
        public System.Action<IRegimentUpgradeSetPresenter> _OnFinishUpgradeSet;
        public System.Action<int, bool, bool> _OnExpandedChanged;

        private IUnityResourceInstantiator _uiFactory;
        private IViewPresenter _viewPresenter;
        private IRegimentUpgradeSetPresenter _upgradeSet;
        /// <summary>
        /// Position of the cell in the list, passed to _OnExpandedChanged so the listener knows
        /// which row changed.
        /// </summary>
        private int _index;
        private bool _expanded;
        private readonly List<TrainingCardSetItemWidget> _items = new List<TrainingCardSetItemWidget>();

        public void Init(IUnityResourceInstantiator uiFactory, IViewPresenter viewPresenter)
        {
            _uiFactory = uiFactory;
            _viewPresenter = viewPresenter;
        }

        public void Show(IRegimentUpgradeSetPresenter upgradeSet, int index, IRegimentPresenter regiment, IWidgetClickObserver<TrainingCardSetWidget> clickObserver)
        {
            _upgradeSet = upgradeSet;
            _index = index;
            NameLabel.text = upgradeSet.Name;
            StateIcon.spriteName = upgradeSet.StateIconName;
            // The required level is visible only for a locked set, though its text is set either
            // way.
            RequiredLevelLabel.gameObject.SetActive(upgradeSet.State == UpgradeSetState.Locked);
            RequiredLevelLabel.text = upgradeSet.LocalizedRequiredLevelText;
            FinishButton.SetActive(upgradeSet.IsClaimable);

            // The old item widgets are disposed before new ones are made, so a reused cell does
            // not keep the previous set's cards.
            DisposeItems();
            foreach (var upgrade in upgradeSet.Upgrades)
            {
                var item = _uiFactory.GetInstance<TrainingCardSetItemWidget>(ItemsGrid.transform);
                item.Init(_uiFactory, _viewPresenter);
                item.Show(regiment, upgrade, this);
                _items.Add(item);
            }
            ItemsGrid.Reposition();

            // Cleared first so a reused cell reports clicks only to the current observer, not to
            // every observer it was shown with.
            ClearObservers();
            RegisterClickObserver(clickObserver);
        }

        public void SetExpandedState(bool expanded, bool animated)
        {
            _expanded = expanded;
            ExpandedContent.SetActive(expanded);
            if (_OnExpandedChanged != null)
                _OnExpandedChanged(_index, expanded, animated);
        }

        public void ShowUpgradeFinishedAnimation(IRegimentUpgradeSetItemPresenter upgrade)
        {
            foreach (var item in _items)
            {
                // Matching is by id, so the presenter passed in need not be the same object; every
                // item with that id plays the animation.
                if (item._UpgradeSetItem.Id == upgrade.Id)
                    item.ShowUpgradeFinishedAnimation();
            }
        }

        // The set's header: opens or closes the set.
        public override void HandleOnClicked()
        {
            // Toggles first, so the _OnExpandedChanged listener already sees the new state before
            // the base click handling runs.
            SetExpandedState(!_expanded, true);
            base.HandleOnClicked();
        }

        public void HandleOnClicked(TrainingCardSetItemWidget item)
        {
            if (_OnUpgradeSelected != null)
                _OnUpgradeSelected(_upgradeSet, item._UpgradeSetItem);
        }

        public void OnFinishClicked()
        {
            if (_OnFinishUpgradeSet != null)
                _OnFinishUpgradeSet(_upgradeSet);
        }

        public override void Dispose()
        {
            DisposeItems();
            base.Dispose();
        }

        private void DisposeItems()
        {
            foreach (var item in _items)
                item.Dispose();
            _items.Clear();
        }
    }
}
