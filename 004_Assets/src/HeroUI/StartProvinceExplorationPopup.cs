/*
 * Wraps the exploration widget for one province. When the player clicks explore, the province's
 * explore cost goes through the purchases service instead of calling the explore callback
 * directly. The caller's explore and cancel actions are handed to that purchase call, and the
 * cancel action also serves as the widget's cancel handler.
 */
using System;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI
{
    public class StartProvinceExplorationPopup : IPopup
    {
        StartProvinceExplorationPopupWidget popup;
        public StartProvinceExplorationPopup(ScreenServices services, IProvincePresenter province, Action onExploreClicked, Action onCancelClicked)
        {
            popup = services.UiFactory.GetInstance<StartProvinceExplorationPopupWidget>();
            popup.Show(services.ViewPresenter.NetworkStatus, province, () =>
            {
                // The purchase service receives the explore cost together with both caller actions
                // and null as its last argument.
                services.Purchases.PurchaseWithCost(province.ExploreCost, onExploreClicked, onCancelClicked, null);
            }, onCancelClicked);
        }

        /// <summary>
        /// Closing goes through the widget's cancel handler, so the cancel action runs and the
        /// widget disposes itself. This only happens while the widget is shown.
        /// </summary>
        public void Close()
        {
            if (IsShown)
            {
                popup.HandleOnCancelClicked();
            }
        }

        public bool IsShown
        {
            get
            {
                return popup != null && popup.gameObject.activeInHierarchy;
            }
        }

        public bool CanCloseWithBackButton { get { return true; } }

    }
}
