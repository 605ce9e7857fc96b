/*
 * Shows a regiment's unlock or promote action, with shard progress, cost and star rating. Init
 * attaches the network-aware button to the network status. LoadRegiment moves the promotion
 * observer to the new regiment and redraws, and PromotionFinished redraws after a promotion. When
 * the regiment is affordable, only the button shows. Otherwise the progress bar fill and label
 * show, and tapping the bar opens a tooltip about getting shards.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Tooltips;
using System;

namespace HeroUI.Widgets
{
    public class PromoteButtonWidget : HeroUIWidget, IRegimentPromotionObserver
    {
        public UILabel Label;
        public UILabel CostLabel;
        public UISprite CostCurrency;
        public UILabel ProgressBarLabel;
        public NetworkOperationUIButton Button;

        public UnityEngine.GameObject Improvement;

        public UIProgressBar ProgressBar;
        public UnityEngine.Transform ProgressBarTooltipPivot;

        public UITweener[] starRatings;
        public UITable starRatingTable;

        protected ScreenServices _screenServices;
        protected IRegimentPresenter _regiment;

        /// <summary>
        /// Written by GetShardProgress during UpdateResourceAndCost and read by SetStarRating and
        /// HandleOnProgressBarClicked, so those two depend on a redraw having run.
        /// </summary>
        private bool _isAffordable = false;

        public void Init(ScreenServices screenServices)
        {
            _screenServices = screenServices;

            // Unlistening first keeps a repeated Init from registering the button twice.
            Button.UnlistenNetworkStatus();
            Button.ListenOnNetworkStatus(_screenServices.ViewPresenter.NetworkStatus);
        }

        public void LoadRegiment(IRegimentPresenter regiment)
        {
            // The old regiment is unregistered before being replaced, otherwise it would keep
            // calling PromotionFinished on this widget.
            this.UnlistenPromotion();
            this._regiment = regiment;
            this.ListenPromotion();
            this.UpdateResourceAndCost();
        }

        protected void OnDestroy()
        {
            this.Dispose();
        }

        public override void Dispose()
        {
            if (Button != null) {
                Button.UnlistenNetworkStatus();
            }

            UnlistenPromotion();
        }

        private void ListenPromotion()
        {
            if (_regiment != null) {
                _regiment.ListenPromotion(this);
            }
        }

        private void UnlistenPromotion()
        {
            if (_regiment != null) {
                _regiment.UnlistenPromotion(this);
            }
        }

        /// <summary>
        /// Uses _screenServices, so Init must precede LoadRegiment. The label reads Unlock for a
        /// locked regiment and Promote otherwise.
        /// </summary>
        protected void UpdateResourceAndCost()
        {
            if (_regiment != null && this.gameObject != null) {
                if (_regiment.State == RegimentState.Locked) {
                    if (Label != null) {
                        Label.text = LocalizationManager.GetLocalizedString("Barracks_Button_Unlock");
                    }
                }
                else if (Label != null) {
                    Label.text = LocalizationManager.GetLocalizedString("Barracks_Button_Promote");
                }

                float progress = 0, levelCost = 0;
                IUserResourcePresenter userResource;
                string progressString = GetShardProgress(_regiment, _screenServices.ViewPresenter, out progress, out levelCost, out userResource, out _isAffordable);

                CostCurrency.spriteName = NamingConventions.Assets.RegimentTokenResourceIcon(_regiment.Id);
                if (ProgressBarLabel != null) {
                    ProgressBarLabel.text = progressString;
                }

                if (ProgressBar != null) {
                    ProgressBar.value = progress;
                }

                // The button and the bar's fill and label are shown in turn: affordable shows only
                // the button, not affordable shows only the bar parts.
                Button.gameObject.SetActive(_isAffordable);

                ProgressBar.foregroundWidget.gameObject.SetActive(!_isAffordable);
                ProgressBarLabel.gameObject.SetActive(!_isAffordable);

                if (CostLabel != null) {
                    CostLabel.text = levelCost.ToString();
                }

                if (Improvement != null) {
                    Improvement.SetActive(false);
                }

                SetStarRating(_regiment.StarLevel);
            }
        }

        /// <summary>
        /// Static; all results come back through out parameters. A locked regiment takes the first
        /// cost of its shop item and the item's affordability, or no cost and not affordable when
        /// there is no shop item. An unlocked regiment takes the next star's promotion cost, and is
        /// not affordable when there is no next star. With no cost it returns zeros, a null
        /// resource and an empty string.
        /// </summary>
        public static string GetShardProgress(IRegimentPresenter regiment, IViewPresenter viewPresenter, out float progress, out float levelCost, out IUserResourcePresenter userResource, out bool isAffordable)
        {
            ICostPresenter shardCost = null;
            if (regiment.State == RegimentState.Locked) {
                IShopItemPresenter shopItem = regiment.ShopItem;

                isAffordable = false;

                if (shopItem != null) {
                    shardCost = HeroLinq.Enumerable.FirstOrDefault(shopItem.Cost);
                    isAffordable = shopItem.Affordable;
                }
                else {
                    shardCost = null;
                    isAffordable = false;
                }
            }
            else {
                IStarPromotionPresenter starDetails = regiment.NextStarConfig;

                if (starDetails != null) {
                    shardCost = starDetails.PromotionCost;
                }

                isAffordable = starDetails != null && starDetails.Affordable;
            }

            if (shardCost == null) {
                progress = 0f;
                levelCost = 0f;
                userResource = null;
                return string.Empty;
            }

            userResource = viewPresenter.GetPlayerResource(shardCost.Type);
            // Progress is the owned amount divided by the cost, and 1 when the cost is 0 or less.
            progress = shardCost.Amount > 0 ? userResource.Amount / shardCost.Amount : 1.0f;
            levelCost = shardCost.Amount;

            return LocalizationManager.GetLocalizedStringWithFormat("Barracks_Drill_Promote_Button", userResource.Amount, shardCost.Amount);
        }

        /// <summary>
        /// hides all ratings which are above the new starLevel
        /// shows the current one with ap promote on card button
        /// </summary>
        private void SetStarRating(int starLevel)
        {
            // Every star is reset and hidden, then the first starLevel stars are shown. When
            // affordable, the next star is also shown with its tween enabled. Example: starLevel 2
            // with five tweeners and affordable shows stars 0 and 1 still and animates star 2. At
            // or above the array length, no star animates.
            if (this.starRatings != null) {
                for (int i = 0; i < starRatings.Length; i++) {
                    UITweener star = starRatings[i];
                    star.ResetToForwardBeginning();
                    star.enabled = false;
                    star.gameObject.SetActive(false);
                }

                for (int i = 0; i < Math.Min(starLevel, starRatings.Length); i++) {
                    UITweener star = starRatings[i];
                    star.gameObject.SetActive(true);
                }
                if (_isAffordable && starLevel < starRatings.Length) {
                    UITweener star = starRatings[starLevel];
                    star.gameObject.SetActive(true);
                    star.enabled = true;
                }
            }
            if (this.starRatingTable != null) {
                starRatingTable.Reposition();
            }
        }

        public void HandleOnProgressBarClicked()
        {
            // When affordable, the bar is hidden, so a click does nothing.
            if (_isAffordable) {
                return;
            }

            RegimentShardTooltipInfo tooltipInfo;
            if (_regiment.State == RegimentState.Locked) {
                if (_regiment.ShopItem != null) {
                    tooltipInfo = RegimentShardTooltipInfo.UnlockingFromShop;
                }
                else {
                    tooltipInfo = RegimentShardTooltipInfo.UnlockingFromReward;
                }
            }
            else {
                tooltipInfo = RegimentShardTooltipInfo.Promotion;
            }

            // A regiment with no next star level gets NoNextLevel, overriding the shop, reward and
            // promotion choices.
            if (!_regiment.HasNextStarLevel) {
                tooltipInfo = RegimentShardTooltipInfo.NoNextLevel;
            }

            _screenServices.DownTooltipManager.CreateTooltipIfNecessary(tooltipInfo, this.ProgressBarTooltipPivot.position);
        }

        /// <summary>
        /// Observer callback registered through ListenPromotion; it redraws everything.
        /// </summary>
        public void PromotionFinished(IRegimentPresenter regiment)
        {
            UpdateResourceAndCost();
        }
    }
}
