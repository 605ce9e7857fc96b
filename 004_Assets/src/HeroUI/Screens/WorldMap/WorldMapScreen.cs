/*
 * Handles the world map UI state. On entry it creates the panel once, inactive, and creates and
 * initializes the ProjectsScreen that sits on it. It also takes the map controller from the
 * current game loader. It then shows the panel and the projects, starts map interaction, and asks
 * the map for the daily login popup and the subscription operation. On exit it hides both and
 * stops interaction. Dispose passes only to the projects screen.
 */
using System;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Projects.Screens;
using UnityEngine;

namespace HeroUI.Screens.WorldMap
{
    public class WorldMapScreen : IUIStateBaseHandler, IUIStateHandler
    {
        #region Member Variables
        private WorldMapScreenView _view;
        private IUIExecutor _executor;
        private IViewPresenter _presenter;
        private IUnityResourceInstantiator _uiFactory;
        private IActionPresenter _actions;
        private WorldMapViewController _worldMapView;
        ProjectsScreen _projectsScreen;

        #endregion

        #region Constructors & Init

        public WorldMapScreen(IViewPresenter presenter, IActionPresenter actions, IUIExecutor executor, IUnityResourceInstantiator uiFactory)
        {
            _executor = executor;
            _presenter = presenter;
            _uiFactory = uiFactory;
            _actions = actions;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Shared ScreenServices instance, handed to ProjectsScreen when it is created.
        /// </summary>
        public ScreenServices Services { get { return ScreenServices.Instance; } }
        #endregion


        #region IUIStateHandler

        /// <summary>
        /// The view must exist before ShowView and before the map controller is used, so
        /// CreateViewIfNull comes first.
        /// </summary>
        public void OnEntry()
        {
            CreateViewIfNull();
            ShowView();
            _worldMapView.StartInteraction();
            _worldMapView.ShowDailyLoginRewardsPopupIfNecessary();
            _worldMapView.TriggerSubscriptionOperation();
        }

        /// <summary>
        /// Null checks let exit run even if entry never created the view.
        /// </summary>
        public void OnExit(bool IsReentry)
        {
            HideView();
            if (_worldMapView != null)
            {
                _worldMapView.StopInteraction();
            }
        }

        /// <summary>
        /// Closing this state is always allowed.
        /// </summary>
        public bool CloseRequest() { return true; }
        #endregion

        #region private methods

        private void CreateViewIfNull()
        {
            if (_view != null)
            {
                return;
            }

            var prefab = UnityEngine.Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.WORLDMAP_PANEL)) as UnityEngine.GameObject;
            prefab.transform.SetParent(UiUtils.RootPanel.transform, false);
            // The panel is created inactive and stays so until ShowView.
            prefab.SetActive(false);
            _view = prefab.GetComponent<WorldMapScreenView>();

            // Runs once per panel creation. ProjectsScreen.Init already calls Show, and OnEntry
            // then shows it again through ShowView.
            ShowProjects();

            // The explicit cast throws if the current loader is not a WorldMapLoader.
            var loader = (WorldMapLoader)GameFlowManager._GameLoader;
            _worldMapView = loader._WorldMapController;
        }

        private void ShowProjects()
        {
            if (_projectsScreen == null)
            {
                _projectsScreen = new ProjectsScreen(_presenter, _executor, _actions, _uiFactory, Services);
            }
            _projectsScreen.Init();
        }

        private void ShowView()
        {
            _view.Show();
            _projectsScreen.Show();
        }

        private void HideView()
        {
            if (_view != null)
            {
                _view.Hide();
            }
            if (_projectsScreen != null)
            {
                _projectsScreen.Hide();
            }
        }

        /// <summary>
        /// Disposes only the projects screen. The panel and map controller references stay.
        /// </summary>
        public void Dispose()
        {
            if (_projectsScreen != null)
            {
                _projectsScreen.Dispose();
            }
        }
        #endregion
    }
}
