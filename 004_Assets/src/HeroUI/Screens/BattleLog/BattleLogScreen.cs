/*
 * A UI state that lists the battle logs. Its view is built on entry and destroyed after the
 * closing tween ends. Plain entry goes through the argument entry with a zero delay. Each entry
 * clears the view, refills it from the presenter and plays the build-up tween. The view is nulled
 * only when the transition out finishes, so the next entry after that creates a fresh one.
 */
using HeroUI.BattleLog.Views;
using HeroUI.Presenter;
using UnityEngine;

namespace HeroUI.Screens.BattleLog
{
    // The battle log: the player's past battles; tapping one focuses its shire on the map.
    public class BattleLogScreen : TransitioningScreen, IUIStateHandler, IUIStateHandler<AnimationInformation>
    {
        private BattleLogScreenView _view;
        private IViewPresenter _presenter;
        private IUIExecutor _executor;

        public BattleLogScreen(IViewPresenter presenter, IUIExecutor executor, IActionPresenter actions, IUnityResourceInstantiator uiFactory)
        {
            _presenter = presenter;
            _executor = executor;
        }

        protected override UITweener transitionInTween
        {
            get { return _view.BuildUpTween; }
            set {}
        }

        protected override UITweener transitionOutTween
        {
            get { return _view.BuildDownTween; }
            set {}
        }

        public void OnEntry()
        {
            // Same as entering with an AnimationInformation whose delay is 0.
            OnEntryWithArguments(new AnimationInformation(0, false));
        }

        public void OnEntryWithArguments(AnimationInformation animationInfo)
        {
            CreateViewIfNull();

            // Clearing first keeps the items of an earlier entry from piling up while the view is
            // still alive.
            _view.Clear();
            foreach (var log in _presenter.GetBattleLogs())
            {
                _view.AddItem(log);
            }
            _view.ShowItems();

            ShowTransitionInAnimation(animationInfo.Delay);
        }

        public void OnExit(bool IsReentry)
        {
            // A reentry leaves the view as it is. Only a real exit plays the tween out, and the
            // end of that tween destroys the view.
            if (!IsReentry)
            {
                ShowTransitionOutAnimation();
            }
        }

        public bool CloseRequest()
        {
            return true;
        }

        protected override void OnTransitionOutFinished()
        {
            if (_view != null)
            {
                Object.Destroy(_view.gameObject);
                _view = null;
            }
            base.OnTransitionOutFinished();
        }

        private void CreateViewIfNull()
        {
            if (_view != null)
            {
                return;
            }

            var view = Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.BATTLELOG_PANEL)) as GameObject;
            view.transform.SetParent(UiUtils.RootPanel.transform, false);
            _view = view.GetComponent<BattleLogScreenView>();
            _view.Presenter = _presenter;
            _view.OnClose += _executor.CloseState;
        }

        public void Dispose()
        {
        }
    }
}
