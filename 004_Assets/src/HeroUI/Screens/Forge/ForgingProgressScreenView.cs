/*
 * Displays an item that is being fused: its portrait, its name, the stats it gains from fusing,
 * the time left, the cost to finish instantly and a progress bar. Init supplies the instantiator
 * and the network status, and it must come before ShowForging. ShowForging registers the view as
 * the item's fusing observer and fills in the view. The RemainingTimeChanged handler refreshes the
 * labels and caches the forging timer, which Update then reads every frame for the progress bar.
 * FusingFinished clears that timer and runs OnFinish. Hide unsubscribes and deactivates the view,
 * and Show reactivates it and reattaches the instant-finish button to network status.
 */
using System;

namespace HeroUI.Screens.Forge
{
    using HeroUI.Presenter;
    using HeroUI.Presenter.Objects;
    using HeroUI.Widgets;
    using UnityEngine;
    using Presenter.Observers;

    public class ForgingProgressScreenView : MonoBehaviour, IWaitingTimeObserver, IItemFusingObserver
    {
        public Transform ItemPortrait;
        public UILabel  ItemTitle;
        public UILabel  TimeLeft;
        public UILabel  FinishCost;

        public UIProgressBar     Progress;
        public UISprite          FinishCurrency;

        public ItemStatWidget[]      Stats;
        public NetworkOperationUIButton      InstaFinishButton;

        public UITweener BuildUpTween;
        public UITweener BuildDownTween;

        private ItemSlotWidget                   _itemWidget;
        private IUnityResourceInstantiator       _instantiator;

        private IItemPresenter  _item;
        private IWaitingTimePresenter _currentUpgradeWaiting;
        /// <summary>
        /// True only between ShowForging and either Hide or FusingFinished. Hide uses it to
        /// unsubscribe at most once, and to skip unsubscribing when no item was ever shown.
        /// </summary>
        private bool            _isListeningToUpdates;
        private Action          _onFinish;
        private Action          _onInstantFinish;

        private INetworkStatusPresenter _networkStatus;

        public Action OnFinish
        {
            get { return _onFinish; }
            set { _onFinish = value; }
        }

        public Action OnInstantFinish
        {
            get { return _onInstantFinish; }
            set { _onInstantFinish = value; }
        }

        public Action<IRegimentPresenter, IItemPresenter> onItemTapped { get; set; }

        public void Init(IUnityResourceInstantiator instantiator, IViewPresenter viewPresenter)
        {
            _instantiator = instantiator;
            _networkStatus = viewPresenter.NetworkStatus;
        }

        public void ShowForging(IItemPresenter item)
        {
            _item = item;
            _item.ListenFusing(this);
            _isListeningToUpdates = true;

            if(ItemPortrait != null)
            {
                // The portrait widget is created once and reused across ShowForging calls.
                if (_itemWidget == null)
                {
                    _itemWidget = _instantiator.GetInstance<ItemSlotWidget>(ItemPortrait);
                }

                _itemWidget.ShowItem(item, new ItemDisplayOptions { DisableCollider = true});

                var uiSprite = ItemPortrait.GetComponent<UISprite>();
                if(uiSprite != null)
                {
                    // The anchor's own sprite is turned off so that only the instantiated widget
                    // is drawn there.
                    uiSprite.enabled = false;
                }
            }

            if (ItemTitle != null)
            {
                ItemTitle.text = item.LocalizedName;
            }

            if (FinishCurrency != null)
            {
                FinishCurrency.spriteName = NamingConventions.Assets.SupplyIcon("hardCurrency");
            }

            if (Stats != null)
            {
                ShowStats(item);
            }

            // Fills in the time, cost and progress straight away instead of waiting for the first
            // timer notification.
            RemainingTimeChanged();

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Runs every frame while the object is active. It only redraws the bar; the time label
        /// changes only in RemainingTimeChanged.
        /// </summary>
        private void Update()
        {
            UpdateUpgradeProgress();
        }

        private void ShowStats(IItemPresenter item)
        {
            var count = 0;
            foreach (var stat in item.AffectedStatsAfterFusing)
            {
                // Stats beyond the number of slots are skipped. With 7 stats and 5 slots, slots 0
                // to 4 are filled and HideStats(5) hides nothing; with 3 stats, slots 3 and 4 are
                // hidden.
                if(count < Stats.Length)
                {
                    Stats[count].ShowStat(stat.IconName, stat.StringValue, stat.ShortTitle);
                    ++count;
                }
            }

            HideStats(count);
        }

        private void HideStats(int statIndex)
        {
            for(var i=statIndex; i<Stats.Length; ++i)
            {
                Stats[i].Hide();
            }
        }

        public void FusingFinished()
        {
            _isListeningToUpdates = false;
            // Clearing the timer stops Update from moving the progress bar after fusing ends.
            _currentUpgradeWaiting = null;

            if (_onFinish != null)
            {
                _onFinish();
            }
        }

        public void RemainingTimeChanged()
        {
            // With no item or no active forging, the labels keep their previous text.
            if(_item == null || _item.CurrentForging == null) { return; }

            // Cached so that Update can read progress every frame without going through the item.
            _currentUpgradeWaiting = _item.CurrentForging;
            var now = HeroTime.UtcNowUnixFractionalSeconds;

            if(TimeLeft != null)
            {
                TimeLeft.text = StringUtils.TransformSecondsIntoTimeString(_currentUpgradeWaiting.RemainingSeconds(now));
            }

            if(FinishCost != null)
            {
                FinishCost.text = _currentUpgradeWaiting.InstantFinishCost.Amount.ToString();
            }

            UpdateUpgradeProgress();

            if(InstaFinishButton != null)
            {
                InstaFinishButton.Enabled = true;
            }
        }

        private void UpdateUpgradeProgress()
        {
            if(_currentUpgradeWaiting != null && Progress != null)
            {
                var now = HeroTime.UtcNowUnixFractionalSeconds;
                Progress.value = _currentUpgradeWaiting.ProgressPercentage(now);
            }
        }

        public void OnInstantFinishClick()
        {
            if (_onInstantFinish != null)
            {
                _onInstantFinish();
            }
        }

        public void Hide()
        {
            // Skipping this when not listening avoids dereferencing a null _item before
            // ShowForging has run.
            if (_isListeningToUpdates)
            {
                _item.UnlistenFusing(this);
            }

            InstaFinishButton.UnlistenNetworkStatus();
            _currentUpgradeWaiting = null;

            _isListeningToUpdates = false;
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // The network status comes from Init, so Init must run before Show.
            InstaFinishButton.ListenOnNetworkStatus(_networkStatus);
        }

        public void HandleOnClicked()
        {
            // Needs both a subscriber and a portrait widget, which exists only after ShowForging
            // has run with ItemPortrait set. The regiment passed is whatever GetEquippedBy returns
            // for the shown item.
            if (onItemTapped != null && _itemWidget != null)
            {
                onItemTapped(_itemWidget.Item.GetEquippedBy(), _itemWidget.Item);
            }
        }
    }
}
