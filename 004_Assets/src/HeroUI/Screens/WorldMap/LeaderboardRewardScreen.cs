/*
 * Shows the leaderboard reward popup for either an end-of-season result or a mid-season rank-up,
 * and sends tracking events for it. Entry stores the view data, instantiates the reward view under
 * the UI root, shows or hides medals, picks a background by bracket, and fills the season, title
 * and description texts. Pressing close does not close the state. Instead it hands the rewards and
 * a bracket key to the executor for the animated reward screen.
 */
using System;
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;
using Hero.Tracking;
using System.Collections.Generic;


namespace HeroUI.Screens.WorldMap
{
    public class LeaderboardRewardScreen : IUIStateHandler<LeaderboardRewardsViewData>
    {
        private IUnityResourceInstantiator uiFactory;
        private ITooltipManager tooltipManager;
        private IUIExecutor executor;
        private IViewPresenter viewPresenter;
        
        
        public LeaderboardRewardScreen (IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager, 
            IUIExecutor executor, IViewPresenter viewPresenter)
        {
            this.uiFactory = uiFactory;
            this.tooltipManager = tooltipManager;
            this.executor = executor;
            this.viewPresenter = viewPresenter;
        }
        

        private SeasonRewardView rewardScreenView;
        /// <summary>
        /// Kept from entry so the close handler can pass the rewards and bracket on to the
        /// animation screen.
        /// </summary>
        private LeaderboardRewardsViewData rewardsViewData;
        
        public void OnEntry ()
        {
        }

        public void OnEntryWithArguments (LeaderboardRewardsViewData viewData)
        {

            rewardsViewData = viewData;

            var seasonPrefab = ResourcesManager.Instance.Load (LoadingConstants.LEADERBOARD_REWARDS_SCREEN) as GameObject;
            var component = seasonPrefab.GetComponent<SeasonRewardView>();
            rewardScreenView = UiUtils.DuplicateIntoUIRoot<SeasonRewardView>(component);

            rewardScreenView.OnCloseButtonClicked += HandleOnCloseButtonClicked;

            if (viewData.Medals != null) {
                rewardScreenView.ShowMedals (viewData.Medals);
            } else {
                rewardScreenView.HideMedals ();
            }

            // A mid-season rank-up uses the bracket as given for the background, and a season end
            // uses the next number. For example, bracket 2 gives background 2 on rank-up and
            // background 3 at season end.
            if (viewData.IsRankUpMidseason) 
                rewardScreenView.SetBackgroundMaterial (viewData.Bracket);
            else
                rewardScreenView.SetBackgroundMaterial (viewData.Bracket + 1);

            rewardScreenView.SetSeason (LocalizationManager.GetLocalizedString(
                NamingConventions.Localization.Season(viewData.SeasonId)));
            
            string subRank = LocalizationManager.GetLocalizedString (
                NamingConventions.Localization.Bracket(viewData.Bracket));

            // The category string becomes the tracking source for each reward: League_Midseason
            // for rank-ups and League otherwise.
            string category = "League";
            if (viewData.IsRankUpMidseason) {
                category = "League_Midseason";
                rewardScreenView.SetTitle (LocalizationManager.GetLocalizedString ("LeaderboardPopup_Rankup_Title"));
                
                // On rank-up the description names the new bracket and the one below it (bracket
                // minus one) as the previous bracket.
                string previousSubRank = LocalizationManager.GetLocalizedString (
                NamingConventions.Localization.Bracket(viewData.Bracket - 1));
                rewardScreenView.SetDescription (LocalizationManager.GetLocalizedStringWithFormat (
                    "LeaderboardPopup_Rankup_Desc", subRank, previousSubRank));
            } else {
                rewardScreenView.SetTitle (LocalizationManager.GetLocalizedString ("LeaderboardPopup_SeasonEnd_Title"));
                
                // A negative tier or rank selects the short description, which shows only the
                // bracket and points. Otherwise the full text also shows the rank and the division
                // localized from bracket and tier.
                if (viewData.Tier >= 0 && viewData.Rank >= 0) {
                    string division = LocalizationManager.GetLocalizedString (
                    NamingConventions.Localization.Tier(viewData.Bracket, viewData.Tier));
                    rewardScreenView.SetDescription (LocalizationManager.GetLocalizedStringWithFormat (
                        "LeaderboardPopup_SeasonEnd_Desc", viewData.Rank, subRank, division, viewData.Points));
                } else {
                    rewardScreenView.SetDescription (LocalizationManager.GetLocalizedStringWithFormat (
                        "LeaderboardPopup_SeasonEnd_Short_Desc", subRank, viewData.Points));
                }

                // End-of-league tracking is sent only for season ends, not for rank-ups.
                TrackEndOfSeason(rewardsViewData);
            }

            TrackRewards(rewardsViewData.Rewards, category, rewardsViewData.Bracket);
        }
        
        private void TrackEndOfSeason(LeaderboardRewardsViewData rewardsViewData) {
            TrackEndOfLeague tracker = new TrackEndOfLeague();
            tracker.Bracket = rewardsViewData.Bracket;
            tracker.LeagueId = rewardsViewData.SeasonId;
            tracker.LeagueRank = rewardsViewData.Rank;
            tracker.Tier = rewardsViewData.Tier; 
            tracker.Trophies = rewardsViewData.Points;
            tracker.send();
        }

        /// <summary>
        /// Sends one loot tracking event per reward, with the category league_ followed by the
        /// bracket number, for example league_3.
        /// </summary>
        public void TrackRewards(IEnumerable<Reward> rewards, string source, int bracket)
        {
            foreach (var reward in rewards)
            {
                var tracking = viewPresenter.Tracking.createLootCallForReward(reward);
                tracking.Category = "league_" + bracket;
                tracking.Source = source;
                tracking.send();
            }
        }
        
        public void OnExit (bool IsReentry)
        {
            tooltipManager.HideCurrentTooltip();
            UnityEngine.Object.Destroy (rewardScreenView.gameObject);
            rewardScreenView = null;
        }
        
        /// <summary>
        /// Simulates a click on the view's close button and returns false, so the reward handoff
        /// runs instead of a plain close.
        /// </summary>
        public bool CloseRequest ()
        {
            rewardScreenView.CloseButtonClicked ();
            return  false;
        }
        

        private void HandleOnCloseButtonClicked ()
        {
            // The bracket key matches the texts shown: the key of bracket minus one on rank-up,
            // and the bracket itself at season end.
            var subRank = rewardsViewData.IsRankUpMidseason ?
                NamingConventions.Localization.Bracket(rewardsViewData.Bracket - 1) :
                NamingConventions.Localization.Bracket(rewardsViewData.Bracket);
            executor.ShowLeaderboardAnimRewards (rewardsViewData.Rewards, subRank);
        }

        public void Dispose ()
        {
        }
    }
}
