/*
 * A UI state for the expeditions panel. Entry builds the view once, refreshes its state, shows it
 * and schedules a recurring one-second timer that refreshes the remaining time. Exit removes that
 * timer by its key. The view's confirm either collects the rewards of a claimable expedition or
 * starts the selected expedition with the chosen regiments, and in both cases the view state is
 * refreshed afterwards.
 */
using System.Linq;
using UnityEngine;
using HeroUI.Expeditions.Views;
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.WorldMap
{
    public class ExpeditionsScreen : IUIStateHandler<PointOfInterest>
    {
        private ExpeditionsScreenView _view;

        ScreenServices _services;

        public ExpeditionsScreen(ScreenServices services)
        {
            _services = services;
        }

        public void OnEntryWithArguments(PointOfInterest poi)
        {
            CreateViewIfNull();
            _view.UpdateExpeditionState();
            _view.Show();
            // This key must match the one OnExit unschedules, or the time refresh would keep
            // running after the screen is left.
            _services.TimerController.ScheduleRecurringEvent(1.0f, _view.RefreshTime, "expeditionsscreen.remaining_time");
        }

        public void Hide()
        {
            // Does nothing when the view is already hidden, so the state is not closed a second
            // time by a repeated close.
            if (!_view.gameObject.activeInHierarchy) {
                return;
            }
            _view.Hide();
            _services.UIStateMachine.CloseState();
        }

        public void OnExit(bool IsReentry)
        {
            _services.TimerController.UnScheduleEvent("expeditionsscreen.remaining_time");
            if (_view.gameObject.activeInHierarchy) {
                _view.Hide();
            }
        }

        public bool CloseRequest()
        {
            return true;
        }

        // Starts the selected expedition with the regiments put into the slots, or collects a finished one's rewards.
        private void OnConfirm()
        {
            var expeditions = GameFlowManager._Instance.ExpeditionsController;
            if (_services.ViewPresenter.GetExpeditions().State == ExpeditionState.Claimable)
            {
                // The callback ignores the collected rewards and only refreshes the view state;
                // null is passed as the second callback.
                expeditions.CollectRewards(rewards => _view.UpdateExpeditionState(), null);
            }
            else
            {
                // The controller receives only the ids of the regiments in the slots, not the
                // regiment objects.
                var regimentIds = _view.SlotsGrid.GetSelectedRegiments().Select(regiment => regiment.Id).ToList();
                expeditions.StartExpedition(_view.SelectedExpedition.Id, regimentIds, _view.UpdateExpeditionState, null);
            }
        }

        private void CreateViewIfNull()
        {
            if (_view != null) {
                return;
            }
            GameObject viewObject = UnityEngine.Object.Instantiate(
                                        ResourcesManager.Instance.Load(LoadingConstants.SCREEN_POI_EXPEDITIONS)
                                    ) as GameObject;
            viewObject.transform.SetParent(UiUtils.RootPanel.transform, false);

            _view = viewObject.GetComponent<ExpeditionsScreenView>();
            _view.OnClose += Hide;
            _view.OnConfirm += OnConfirm;
            _view.Init();
        }

        public void Dispose()
        {
        }
    }
}
