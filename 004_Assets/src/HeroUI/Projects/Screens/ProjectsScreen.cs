/*
 * Keeps a strip of running timed activities in a ProjectsScreenView: forge fusing, province
 * unlocking, regiment recovery, expedition and subscription. Init creates the view, registers for
 * forge and unlock start notifications and builds projects for activities already under way, then
 * calls Show. Show subscribes to expedition and subscription state changes and starts a shared
 * recurring timer that refreshes the view while any project still has time left. Observer
 * callbacks add a project when an activity starts and remove it from the view when the activity
 * finishes. Each project's tap handler opens the screen for its activity. Hide and Dispose undo
 * the event subscriptions and stop the timer.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Projects.Views;

namespace HeroUI.Projects.Screens
{
    public class ProjectsScreen : IWaitingTimeObserver, IItemStartFusingObserver, IItemFusingObserver, IProvinceUnlockingObserver, IProvinceUnlockStartObserver
    {
        /// <summary>
        /// Fixed key, so scheduling and unscheduling always refer to the same timer event.
        /// </summary>
        private const string SharedProjectsTimerId = "ProjectsScreen.SharedTimerId";
        private ProjectsScreenView _view;
        private IUIExecutor _executor;
        private IViewPresenter _presenter;
        private IActionPresenter _actions;
        private IUnityResourceInstantiator _uiFactory;
        private ScreenServices _services;
        private List<RunningProject> _runningProjects;
        private RunningProject _expeditionProject;
        private RunningProject _fusingProject;
        private RunningProject _unlockingProject;
        private RunningProject _subscriptionProject;
        /// <summary>
        /// Keyed by regiment Id. Dictionary.Add throws on a duplicate key, so RecoveryFinished must
        /// remove a regiment's entry before OnRegimentRecovering runs again for it.
        /// </summary>
        private Dictionary<string, RunningProject> _regimentsProjects;
        /// <summary>
        /// Last state handled by UpdateSubscriptionProject, used to detect a change. It starts at
        /// the enum's default value.
        /// </summary>
        private SubscriptionState _prevSubscriptionState;

        public ProjectsScreen(IViewPresenter presenter, IUIExecutor executor, IActionPresenter actions, IUnityResourceInstantiator uiFactory, ScreenServices services)
        {
            _executor = executor;
            _presenter = presenter;
            _uiFactory = uiFactory;
            _actions = actions;
            _services = services;

            _runningProjects = new List<RunningProject>();
            _regimentsProjects = new Dictionary<string, RunningProject>();
        }

        /// <summary>
        /// The view must exist before InitializeProjects, because AddRunningProject drops any
        /// project while _view is null.
        /// </summary>
        public void Init()
        {
            CreateViewIfNull();
            InitializeProjects();
            Show();
        }

        public void Show()
        {
            // Removing before adding keeps a single subscription when Show runs more than once. On
            // the first world map entry it runs twice: from Init, then from
            // WorldMapScreen.ShowView.
            if (_presenter.GetExpeditions().OnStateChanged != null)
            {
                _presenter.GetExpeditions().OnStateChanged -= OnExpeditionStateChanged;
            }
            _presenter.GetExpeditions().OnStateChanged += OnExpeditionStateChanged;
            OnExpeditionStateChanged();

            if (_presenter.GetSubscription().OnStateChanged != null)
            {
                _presenter.GetSubscription().OnStateChanged -= UpdateSubscriptionProject;
            }
            _presenter.GetSubscription().OnStateChanged += UpdateSubscriptionProject;
            // Calls the handler right away so the subscription project matches the current state
            // without waiting for a change event.
            UpdateSubscriptionProject(_presenter.GetSubscription().State);

            ScheduleSharedTimer();

            // Restarts the fade-in from its first frame on every Show.
            _view.FadeInTween.ResetToBeginning();
            _view.FadeInTween.PlayForward();

            _view.RefreshContent();
        }

        /// <summary>
        /// Detaches the state handlers and stops the timer. Existing projects and the forge and
        /// unlock observer registrations remain.
        /// </summary>
        public void Hide()
        {
            var expeditionPresenter = _presenter.GetExpeditions();
            expeditionPresenter.OnStateChanged -= OnExpeditionStateChanged;

            if (_presenter.GetSubscription().OnStateChanged != null)
                _presenter.GetSubscription().OnStateChanged -= UpdateSubscriptionProject;

            _view.FadeInTween.ResetToBeginning();
            UnscheduleSharedTimer();
        }

        /// <summary>
        /// A non-null GetItemUpgrading or GetProvinceUnlocking means that activity is already in
        /// progress, so a project is created for it here. The expedition and subscription calls at
        /// the end repeat what Show does, and their own guards stop a second project from being
        /// created.
        /// </summary>
        private void InitializeProjects()
        {
            var forge = _presenter.GetForgeStatusObserver();
            var unlocking = _presenter.GetProvinceUnlockStatusObserver();
            _view.Init(_uiFactory);
            forge.RegisterStartFusingObserver(this);
            unlocking.RegisterStartObserver(this);
            if (_presenter.GetItemUpgrading() != null)
            {
                OnItemFusingStarted();
            }

            var enumerator = _presenter.GetUnlockedPlayerRegiments().GetEnumerator();
            while (enumerator.MoveNext())
            {
                var regiment = enumerator.Current;

                // Only regiments that are recovering get a project.
                if (regiment.IsRecovering)
                {
                    OnRegimentRecovering(regiment);
                }
            }

            if (_presenter.GetProvinceUnlocking() != null)
            {
                OnUnlockStart();
            }

            OnExpeditionStateChanged();
            UpdateSubscriptionProject(_presenter.GetSubscription().State);
        }

        public void OnUnlockStart()
        {
            var province = _presenter.GetProvinceUnlocking();
            // A project is added only while unlock time remains above zero.
            if (province.CurrentUnlocking.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds) > 0)
            {
                RunningProject project = new RunningProject();

                // Registers this screen with the province, so the unlock's end can come back
                // through FinishedUnlock or FinishedDiscovery.
                province.ListenUnlocking(this);
                project.Waiting = province.CurrentUnlocking;
                project.Type = "Province";
                project.Icon = province.Icon;
                project.OnTap += OnTapUnlocking;
                _unlockingProject = project;
                AddRunningProject(_unlockingProject);
            }
        }

        public void OnRegimentRecovering(IRegimentPresenter regiment)
        {
            RunningProject project = new RunningProject();
            project.Waiting = regiment.CurrentRecovery;
            // Each recovering regiment gets its own observer object, built with the regiment and
            // this screen.
            var observer = new RegimentRecoveringProjectObserver(regiment, this);
            regiment.ListenRecovery(observer);
            project.Type = "Recovery";
            project.Icon = regiment.PortraitIcon;
            _regimentsProjects.Add(regiment.Id, project);
            // The lambda captures this regiment, so a tap opens the barracks on the matching
            // regiment.
            project.OnTap += () =>
            {
                OnTapRecovering(regiment);
            };
            AddRunningProject(project);
        }

        public void OnItemFusingStarted()
        {
            var item = _presenter.GetItemUpgrading();
            RunningProject project = new RunningProject();
            item.ListenFusing(this);
            project.Waiting = item.CurrentForging;
            project.Type = "Forge";
            project.Icon = item.Icon;
            project.OnTap += OnTapForging;
            _fusingProject = project;
            AddRunningProject(_fusingProject);
        }

        /// <summary>
        /// Opens the forge with both unit and item when the fusing item is equipped, and with the
        /// item alone otherwise.
        /// </summary>
        private void OnTapForging()
        {
            var item = _presenter.GetItemUpgrading();
            var regiment = item.GetEquippedBy();
            if (regiment != null)
            {
                _executor.OpenForgeUnitsWithUnitAndItem(regiment, item);
            }
            else
            {
                _executor.OpenForgeUnitsWithItem(item);
            }
        }

        /// <summary>
        /// Moves the camera to the unlocking province before opening the world map.
        /// </summary>
        private void OnTapUnlocking()
        {
            var province = _presenter.GetProvinceUnlocking();
            var zoom = CameraUtils.singleton.CameraSettings.minZoom;
            var screenPositionNormalized = new UnityEngine.Vector2(0.5f, 0.45f); // Screen position to focus on
            (GameFlowManager._GameLoader as WorldMapLoader)._WorldMapController.FocusProvince(province.Id, zoom, screenPositionNormalized, true);
            _executor.OpenWorldMap();
        }

        private void OnTapRecovering(IRegimentPresenter regiment)
        {
            // The tap does nothing while the Barracks feature is locked.
            if (_presenter.IsFeatureUnlocked(FeatureType.Barracks))
            {
                _executor.OpenBarracksWithRegiment(regiment);
            }
        }

        /// <summary>
        /// Silently drops the project when the view is missing or the project is null.
        /// </summary>
        private void AddRunningProject(RunningProject project)
        {
            if (_view != null && _runningProjects != null && project != null)
            {
                _view.AddProject(project);
                _runningProjects.Add(project);
            }
        }

        #region Implementation of IWaitingTimeObserver

        public void RemainingTimeChanged()
        {
        }

        /// <summary>
        /// Removes the forge project from the view, then plays the completion sound.
        /// </summary>
        public void FusingFinished()
        {
            _view.RemoveProject(_fusingProject);
            NGUITools.PlaySound(_view.ForgeCompleteSound);
        }
        public void FinishedUnlock()
        {
            _view.RemoveProject(_unlockingProject);
        }

        /// <summary>
        /// Discovery ends the same unlocking project as a normal unlock.
        /// </summary>
        public void FinishedDiscovery()
        {
            _view.RemoveProject(_unlockingProject);
        }

        /// <summary>
        /// TryGetValue leaves project null for an unknown regiment, so such a call changes nothing.
        /// </summary>
        public void RecoveryFinished(IRegimentPresenter regiment)
        {
            RunningProject project = null;
            _regimentsProjects.TryGetValue(regiment.Id, out project);
            if (project != null)
            {
                _view.RemoveProject(project);
                _regimentsProjects.Remove(regiment.Id);
            }
        }

        private void RefreshProjects()
        {
        }
        #endregion

        public void OnClose()
        {
            Hide();
        }

        private void CreateViewIfNull()
        {
            if (_view != null)
            {
                return;
            }

            // Parents the panel under the root UI panel with worldPositionStays false, so it keeps
            // its local layout there.
            var prefab = UnityEngine.Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.PROJECTS_PANEL)) as UnityEngine.GameObject;
            prefab.transform.SetParent(UiUtils.RootPanel.transform, false);
            prefab.SetActive(true);
            _view = prefab.GetComponent<ProjectsScreenView>();
        }

        private void OnExpeditionStateChanged()
        {
            // Two transitions are handled: an existing project is removed when the expedition
            // stops running, and a project is created when it starts running with none present.
            // Every other combination leaves things unchanged, so repeated calls are harmless.
            if (_view != null && _presenter.GetExpeditions().State != ExpeditionState.Running && _expeditionProject != null)
            {
                _view.RemoveProject(_expeditionProject);
                _expeditionProject = null;
            }
            else if (_presenter.GetExpeditions().State == ExpeditionState.Running && _expeditionProject == null)
            {
                _expeditionProject = new RunningProject();
                // The expedition presenter itself serves as the project's countdown.
                _expeditionProject.Waiting = _presenter.GetExpeditions();
                _expeditionProject.Type = "Expedition";
                _expeditionProject.OnTap += OnTapExpedition;
                _expeditionProject.Icon = LoadingConstants.EXPEDITION_ICON_PROJECT;
                AddRunningProject(_expeditionProject);
            }
        }

        private void OnTapExpedition()
        {
            var expeditionsPOI = GameFlowManager._WorldMapController.GetExpeditionsPoi();

            if (expeditionsPOI != null)
            {
                _executor.OpenExpeditions(expeditionsPOI);
            }
        }

        /// <summary>
        /// On any state change, the existing project is removed and then rebuilt if the new state
        /// is OfferSeen or Open. Example: OfferSeen to Open removes the project and creates one
        /// that counts down to NextReward with no effect. Open to Open changes nothing.
        /// </summary>
        private void UpdateSubscriptionProject(SubscriptionState state)
        {
            // While the view is missing, the state is not recorded either.
            if (_view != null)
            {
                bool isValidState = state == SubscriptionState.OfferSeen || state == SubscriptionState.Open;
                if (_subscriptionProject != null && _prevSubscriptionState != state)
                {
                    _view.RemoveProject(_subscriptionProject);
                    _subscriptionProject = null;
                }

                if (_subscriptionProject == null && isValidState)
                {
                    _subscriptionProject = new RunningProject();
                    _subscriptionProject.Waiting = GetSubscriptionWaitingTime(state);
                    _subscriptionProject.Type = "Subscription";
                    _subscriptionProject.OnTap += OnTapSubscription;
                    _subscriptionProject.Icon = LoadingConstants.SUBSCRIPTION_ICON_PROJECT;
                    _subscriptionProject.ShowEffect = state == SubscriptionState.OfferAvailable || state == SubscriptionState.OfferSeen;
                    AddRunningProject(_subscriptionProject);
                }

                _prevSubscriptionState = state;
            }
        }

        /// <summary>
        /// Offer states count down the offer's validity. Every other state counts down to the next
        /// reward.
        /// </summary>
        private IWaitingTimePresenter GetSubscriptionWaitingTime(SubscriptionState state)
        {
            var subscription = _presenter.GetSubscription();
            if (state == SubscriptionState.OfferAvailable || state == SubscriptionState.OfferSeen)
                return subscription.OfferValidity;
            return subscription.NextReward;
        }

        private void OnTapSubscription()
        {
            // Opens the offer popup with "projects_icon" as its source.
            if (_services != null && _services.PopupFactory != null)
            {
                _services.PopupFactory.ShowSubscriptionOfferPopup(_presenter.GetSubscription(), "projects_icon");
            }
        }

        // Timers
        private void ScheduleSharedTimer()
        {
            // Unscheduling first stops repeated Show calls from stacking recurring timers.
            UnscheduleSharedTimer();
            _services.TimerController.ScheduleRecurringEvent(1, UpdateSharedTimer, SharedProjectsTimerId);
        }

        private void UnscheduleSharedTimer()
        {
            _services.TimerController.UnScheduleEvent(SharedProjectsTimerId);
        }

        /// <summary>
        /// The view refreshes only while at least one project has positive remaining time. Finished
        /// projects still in the list do not count.
        /// </summary>
        private void UpdateSharedTimer()
        {
            var runningProjectExists = false;
            if (_runningProjects != null)
            {
                foreach (var project in _runningProjects)
                {
                    if (project.Waiting.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds) > 0)
                    {
                        runningProjectExists = true;
                    }
                }
            }
            if (runningProjectExists && _view != null)
                _view.RefreshProjects();
        }

        /// <summary>
        /// Stops the timer, clears the project list, detaches the state handlers and disposes the
        /// view. The _view reference is kept.
        /// </summary>
        public void Dispose()
        {
            UnscheduleSharedTimer();
            _runningProjects.Clear();

            var expeditionPresenter = _presenter.GetExpeditions();
            expeditionPresenter.OnStateChanged -= OnExpeditionStateChanged;

            if (_presenter.GetSubscription().OnStateChanged != null)
                _presenter.GetSubscription().OnStateChanged -= UpdateSubscriptionProject;

            if (_view != null)
            {
                _view.Dispose();
            }
        }
    }
}
