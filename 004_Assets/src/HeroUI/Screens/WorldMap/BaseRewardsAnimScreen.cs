/*
 * Base for the screens that open a chest. OnEntry loads the prefab the subclass names, copies it
 * into the UI root, wires its close button to close the state, and gives it a new RewardScreen on
 * its multiple-reward pivot. OnExit hides any tooltip and destroys both the reward screen and the
 * view, so every entry builds them anew.
 */
using HeroUI.Presenter;
using HeroUI.Rewards;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Screens.WorldMap
{
    // A screen that opens a chest and shows its rewards flying out; the screen's prefab is the subclass's.
    public abstract class BaseRewardsAnimScreen : IUIStateBaseHandler
    {
        private IUIExecutor _executor;
        private IUnityResourceInstantiator _uiFactory;
        private ITooltipManager _tooltipManager;
        private RewardScreen _rewardScreen;

        /// <summary>
        /// Set on entry and nulled on exit, so it is null while the screen is closed; subclass
        /// callbacks that may arrive after exit should check it.
        /// </summary>
        protected GatchaRewardScreenView RewardScreenView { get; private set; }

        protected BaseRewardsAnimScreen(IViewPresenter viewPresenter, IUIExecutor executor, IUnityResourceInstantiator uiFactory,
                ITooltipManager tooltipManager, ScreenServices services)
        {
            _executor = executor;
            _uiFactory = uiFactory;
            _tooltipManager = tooltipManager;
        }

        protected abstract string ScreenPrefab();

        public void OnEntry()
        {
            var prefab = ResourcesManager.Instance.Load(ScreenPrefab()) as GameObject;
            RewardScreenView = UiUtils.DuplicateIntoUIRoot<GatchaRewardScreenView>(prefab.GetComponent<GatchaRewardScreenView>());
            RewardScreenView.OnCloseButtonClicked += _executor.CloseState;

            _rewardScreen = new RewardScreen(_uiFactory, _tooltipManager, RewardScreenView.MultipleRewardPivot);
            RewardScreenView.Init(_rewardScreen, false);
        }

        public virtual void OnExit(bool IsReentry)
        {
            _tooltipManager.HideCurrentTooltip();

            _rewardScreen.Destroy();
            Object.Destroy(RewardScreenView.gameObject);
            RewardScreenView = null;
            _rewardScreen = null;
        }

        public bool CloseRequest()
        {
            return true;
        }

        public virtual void Dispose()
        {
        }
    }
}
