/*
 * Shows the rewards for liberating a shire. Entry instantiates the reward view under the UI root
 * and has a RewardScreen helper build one widget per reward into the view's grid. It then
 * repositions the grid, shows each widget, hands the rewards to the tutorial controller and tries
 * the liberation-rewards tutorial. Closing opens the world map, and OnExit destroys the widgets
 * and then the view.
 */
using System;
using System.Collections.Generic;

using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;
using HeroUI.Rewards;

using HeroUI.Widgets;
using Tutorial;


namespace HeroUI.Screens.WorldMap
{
    public class LiberationRewardScreen : IUIStateHandler<IEnumerable<Reward>>
    {
        private IUnityResourceInstantiator uiFactory;
        private ITooltipManager tooltipManager;
        private IUIExecutor executor;
        
        public LiberationRewardScreen (IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager, IUIExecutor executor)
        {
            this.uiFactory = uiFactory;
            this.tooltipManager = tooltipManager;
            this.executor = executor;
        }
        
        
        private RewardScreen rewardScreen;
        private ShireLiberationRewardScreenView rewardScreenView;

        public void OnEntry ()
        {
        }

        public void OnEntryWithArguments (IEnumerable<Reward> rewards)
        {
            // load prefab
            var rewardPrefab = ResourcesManager.Instance.Load (LoadingConstants.SHIRELIBERATION_REWARDS_SCREEN) as GameObject;
            var component = rewardPrefab.GetComponent<ShireLiberationRewardScreenView>();
            
            // activate and initalize
            rewardScreenView = UiUtils.DuplicateIntoUIRoot<ShireLiberationRewardScreenView>(component);

            rewardScreenView.OnCloseButtonClicked += HandleOnCloseButtonClicked;

            rewardScreen = new RewardScreen(uiFactory, tooltipManager, rewardScreenView.RewardsGrid.transform);
            // The grid is repositioned after the widgets are created so the layout covers every
            // reward, and only then are the widgets shown.
            var rewardWidgets = rewardScreen.CreateRewardWidgets(rewards, 0, false);
            rewardScreenView.RewardsGrid.Reposition();
            foreach (var widget in rewardWidgets) {
                widget.Show ();
            }

            // The rewards are set on the tutorial controller before the tutorial start is tried,
            // so a tutorial that starts can refer to them.
            GameFlowManager._TutorialController.Rewards = rewards;
            GameFlowManager._TutorialController.TryStartingTutorial(TutorialEntryPoint.LiberationRewardsReceived, string.Empty);            
        }


        public void OnExit (bool IsReentry)
        {
            tooltipManager.HideCurrentTooltip();

            // The helper's widgets are destroyed first, then the view that holds their grid.
            rewardScreen.Destroy();
            UnityEngine.Object.Destroy (rewardScreenView.gameObject);
            rewardScreenView = null;
            rewardScreen = null;
        }

        public bool CloseRequest ()
        {
            return true;
        }

        private void HandleOnCloseButtonClicked ()
        {
            executor.OpenWorldMap();
        }

        public void Dispose ()
        {
        }
    }
}
