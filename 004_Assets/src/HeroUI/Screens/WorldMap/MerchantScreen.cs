/*
 * Runs the merchant panel opened from a world-map point of interest: showing and refreshing the
 * stock, buying items, and paying to reload the stock, with tracking for each. The view is created
 * on first entry and reused. Entry pans the camera to the shire, loads the merchant, subscribes to
 * merchant reloads, and schedules a one-second recurring timer for the remaining time. OnExit
 * removes the subscription and timer, clears the view and hides it. A confirmed purchase makes the
 * next reload skip its refresh, and a paid reload sets a flag that the next tracking event
 * reports.
 */
using System;

using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;

using System.Linq;
using UnityEngine;
using HeroUI.Widgets;
using HeroUI.Merchant.Views;
using Hero.Tracking;
using System.Collections.Generic;


namespace HeroUI.Screens.WorldMap
{
    public class MerchantScreen : IUIStateHandler<PointOfInterest>
    {
        public const string MERCHANT_TRACKING = "merchant";

        private MerchantScreenView _view;
        GameObject poiImage;

        IMerchantPresenter _merchant;

        ScreenServices _services;

        /// <summary>
        /// Set by a confirmed purchase so the next reload leaves the current view in place. It is
        /// reset after every reload call.
        /// </summary>
        bool _disableRefresh;
        /// <summary>
        /// Set by a paid reload, then read and reset by the next merchant tracking event.
        /// </summary>
        bool _wasPurchased;
        
	    public MerchantScreen(ScreenServices services)
        {
            _services = services;
        }

        private void ShowScreen ()
        {
            CreateViewIfNull ();
            _view.Show ();
        }

        /// <summary>
        /// The 3D indicator is deselected in every case. Hiding the view and closing the state
        /// happen only while the view object is active in the hierarchy.
        /// </summary>
        public void Hide ()
        {
            _services.ViewPresenter.WorldMap3DActions.DeselectCurrent3DIndicator ();

            if (!_view.gameObject.activeInHierarchy) {
                return;
            }
            _view.Hide ();
            _services.UIStateMachine.CloseState();
        }

        public void OnExit (bool IsReentry)
        {
            _services.ViewPresenter.MerchantActions.UnlistenReload(ReloadMerchant);
            _services.TimerController.UnScheduleEvent("merchantscreen.remaining_time");
            Clear ();
            Hide ();
        }

        public bool CloseRequest ()
        {
            return true;
        }

        private void GoToBattle ()
        {
            Hide ();
        }

        public void OnEntryWithArguments (PointOfInterest poi)
        {
            ShowScreen ();
            PanToShire (poi);
            
            ReloadMerchant();
            // The reload listener and the timer name used here are the ones OnExit removes, so
            // both must stay matched.
            _services.ViewPresenter.MerchantActions.ListenReload(ReloadMerchant);
            _services.TimerController.ScheduleRecurringEvent(1.0f, OnUpdateMerchantTime, "merchantscreen.remaining_time");
        }
        
        /// <summary>
        /// Skips one refresh after a purchase, then re-enables refreshing. For example, after
        /// buying an item the next reload call leaves the view and its sold-out widget as they are,
        /// and the call after that refreshes normally.
        /// </summary>
        private void ReloadMerchant ()
        {
            if (_disableRefresh == false)
            {
                _merchant = _services.ViewPresenter.GetMerchant();

                _view.Refresh(_merchant);
                TrackMerchant();
            }
            
            _disableRefresh = false;
        }
        
        private void OnUpdateMerchantTime ()
        {
            _view.RefreshTime();
        }
        
        private void Clear ()
        {
            _view.Clear ();
        }

        /// <summary>
        /// Instantiates the merchant panel under the root UI panel only once, and later entries
        /// reuse it. The event handlers are wired here so they are added a single time.
        /// </summary>
        private void CreateViewIfNull ()
        {
            if (_view != null) {
                return;
            }
            GameObject viewObject = UnityEngine.Object.Instantiate (
                                        ResourcesManager.Instance.Load (LoadingConstants.DWARFMERCHANT_PANEL)
                                    ) as GameObject;
            viewObject.transform.SetParent (UiUtils.RootPanel.transform, false);
            viewObject.SetActive (true);
            
            _view = viewObject.GetComponent<MerchantScreenView> ();

            _view.OnClose += Hide;
            _view.OnReload += OnReload;
            _view.OnBuyItem += OnBuyItem;
            
            _view.Load(_services.UiFactory);
            if (_view.RefreshButton != null)
            {
                _view.RefreshButton.Init(_services.NetworkStatus);
            }
        }

        public void PanToShire (PointOfInterest poi)
        {
            var zoom = CameraUtils.ZoomPosition ();
            var focusPosition = new Vector2 (0.525f, 0.425f);
            ((WorldMapLoader)GameFlowManager._GameLoader)._WorldMapController.FocusShire(poi.ShireId, zoom, focusPosition);
        }

        private void Follow (PointOfInterest poi)
        {
        }
        
        private void OnBuyItem(MerchantItemWidget merchantItemWidget)
        {
            var merchantItemPresenter = merchantItemWidget.Item;
            var cost = merchantItemPresenter.Cost;
            
            // One empty cancel action serves both the confirmation popup and the purchase step.
            var onCancel = new Action(() => { });
            
            _services.PopupFactory.ShowMerchantConfirmationPopup(merchantItemPresenter, _services.ViewPresenter.MerchantActions, _services.ViewPresenter,
                () => {
                    // The purchase with the item's cost is attempted only from the popup's confirm
                    // callback. The item is confirmed only from the purchase's success callback.
                    _services.Purchases.PurchaseWithCost(cost, () => {
                        ConfirmBuyItem(merchantItemPresenter, merchantItemWidget);
                    }, onCancel);
                },
                onCancel);
        }

        private void ConfirmBuyItem(IMerchantElementPresenter merchantElementPresenter, MerchantItemWidget merchantItemWidget)
        {
            // Set first so the next reload keeps this widget marked sold out instead of refreshing
            // the view.
            _disableRefresh = true;
            var purchaseEvent = _services.ViewPresenter.Tracking.createPurchaseCall();
            purchaseEvent.Item = "merchant_item";
            var reward = merchantElementPresenter.Reward;
            // The card field joins amount and id with no separator. For example, amount 5 and id
            // gold give 5gold.
            purchaseEvent.Card = string.Format("{0}{1}", reward.Amount, reward.Id);
            purchaseEvent.Timer = _merchant.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds);
            purchaseEvent.SetCostParameters(merchantElementPresenter.Cost);
            purchaseEvent.send();
            
            var tracking = _services.ViewPresenter.Tracking.createLootCallForReward(reward);
            tracking.Source = MERCHANT_TRACKING;
            tracking.send();
            
            _services.ViewPresenter.MerchantActions.BuyMerchantItem(merchantElementPresenter.Id);
            merchantItemWidget.MarkSoldOut(true);
            merchantItemWidget.AnimateSoldOut();
        }

        /// <summary>
        /// The reload is confirmed directly when the instant-finish cost is affordable. Otherwise a
        /// not-enough-diamonds popup is shown with that cost.
        /// </summary>
        public void OnReload ()
        {
            if (_services.ViewPresenter.CanAfford(_merchant.InstantFinishCost, false))
            {
                ConfirmReload();
            }
            else
            {
                _services.PopupFactory.ShowNotEnoughDiamondsPopup(_merchant.InstantFinishCost, "replace");
            }
        }

        private void ConfirmReload()
        {
            var purchaseEvent = _services.ViewPresenter.Tracking.createPurchaseCall();
            purchaseEvent.Item = "merchant_reload";
            purchaseEvent.Card = String.Empty;
            purchaseEvent.Timer = _merchant.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds);
            purchaseEvent.SetCostParameters(_merchant.InstantFinishCost);
            purchaseEvent.send();

            _wasPurchased = true;
            _services.ViewPresenter.MerchantActions.ReloadMerchant(true);
        }

        private void TrackMerchant()
        {
            var tracker = _services.ViewPresenter.Tracking.createMerchantCall();
            // Items are projected lazily and copied into the tracker when AddRange runs.
            var items = _merchant.Items.Select(item =>
                new TrackMerchantDataItem(item.Reward.Id, item.Reward.Amount,
                    item.Cost.Amount, item.Cost.Type, item.IsSoldOut, item.HasDiscount));
            tracker.Purchased = _wasPurchased;
            _wasPurchased = false;
            tracker.Items.AddRange(items);
            tracker.Send();
        }
    
        public void Dispose ()
        {
        }
    }
}
