/*
 * Shows the prompt to start exploring a province. Show stores the province id and the two
 * callbacks, sets a localized title derived from the id and a localized required-time line, then
 * initialises the cost button with the network status and the province's explore cost. An explore
 * click runs its callback, records a tracking event with the province id and disposes the widget.
 * A cancel click runs its callback and disposes the widget.
 */
using HeroUI.Presenter.Objects;
using System;


namespace HeroUI.Widgets
{
    public class StartProvinceExplorationPopupWidget : HeroUIWidget
    {
        public UILabel RegionNameLabel;

        public UILabel TimeLabel;
        public ButtonWithCostWidget CostWidget;

        private Action onExploreClicked;
        private Action onCancelClicked;
        private string proviceId;

        public void Show(INetworkStatusPresenter networkStatus, IProvincePresenter province, Action onExploreClicked, Action onCancelClicked)
        {
            proviceId = province.Id;
            // ExplorationDuration is formatted as a number of seconds.
            string time = StringUtils.TransformSecondsIntoTimeString(province.ExplorationDuration);
            this.onCancelClicked = onCancelClicked;
            this.onExploreClicked = onExploreClicked;
            // The title key is built from the province id through the naming convention helper and
            // then localized.
            RegionNameLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ProvinceTitle(province.Id));
            TimeLabel.text = LocalizationManager.GetLocalizedStringWithFormat("WorldMap_ProvinceExploration_Popup_TimeRequired", time);
            // The cost button is initialised with the network status before its cost is set and it
            // is shown.
            CostWidget.Init(networkStatus);
            CostWidget.SetCostPresenter(province.ExploreCost);
            CostWidget.Show();
        }
        public void HandleOnExploreClicked()
        {
            if (onExploreClicked != null)
            {
                onExploreClicked();
            }
            // Tracking runs after the callback and even when no callback was set. It uses the id
            // stored by Show.
            Hero.Tracking.OnrampFunnel.TrackBuyExploreProvice(proviceId);
            Dispose();
        }

        /// <summary>
        /// StartProvinceExplorationPopup.Close also calls this, so closing from outside behaves
        /// exactly like a cancel click.
        /// </summary>
        public void HandleOnCancelClicked()
        {
            if (onCancelClicked != null)
            {
                onCancelClicked();
            }
            Dispose();
        }
       
    }
}
