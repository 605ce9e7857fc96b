/*
 * Animated reward reveal for leaderboard rewards, built on the shared base reward-animation
 * screen. Entry runs the base OnEntry. If a view exists afterwards, it sets the chest type from
 * the bracket key and reveals the reward list. On exit, resource notifications are switched back
 * on after the base exit.
 */
using System.Collections.Generic;

using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;
using Hero.Controllers;
using Hero.Tracking;

namespace HeroUI.Screens.WorldMap
{
    public class LeaderboardRewardsAnimScreen : BaseRewardsAnimScreen, IUIStateHandler<List<Reward>, string>
    {
        ResourceController _resourceController;
        
        public LeaderboardRewardsAnimScreen(IViewPresenter viewPresenter, IUIExecutor executor, IUnityResourceInstantiator uiFactory,
                ITooltipManager tooltipManager, ResourceController resourceController, ScreenServices services)
            : base(viewPresenter, executor, uiFactory, tooltipManager, services)
        {
            _resourceController = resourceController;
        }
        
        
        #region IUIStateHandler implementation

        public void OnEntryWithArguments (List<Reward> rewards, string leaderboardRank)
        {
            OnEntry();
            if (RewardScreenView != null)
            {
                RewardScreenView.SetChestType(leaderboardRank);
                RewardScreenView.RevealReward(rewards);
            }
        }
        
        public override void OnExit (bool IsReentry)
        {
            base.OnExit (IsReentry);
            // Notifications are unpaused here whatever paused them, so they resume as soon as the
            // reveal is left.
            _resourceController.PausedResourceNotifications = false;
        }
        
        #endregion
        
        protected override string ScreenPrefab ()
        {
            return LoadingConstants.GetLeaderboardsRewardsAnimScreen ();
        }

        public override void Dispose ()
        {
            base.Dispose ();
        }
    }
}
