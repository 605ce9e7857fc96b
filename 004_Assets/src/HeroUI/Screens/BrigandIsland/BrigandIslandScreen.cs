/*
 * Controller for the main island screen. It is a UI state handler that takes a point of interest,
 * and it observes island state timeouts. Entry builds the view once from a resource, shows it and
 * registers for timeouts. Entry with a point of interest also focuses the world map camera on the
 * shire, picks which character is shown, and forwards to the open, assault or closed sub-state
 * according to the island's access state. Exit hides the view and unregisters, and the view's
 * close callback returns to the world map.
 */
using System;

using UnityEngine;

using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.BrigandIsland;
using HeroUI.Screens.BrigandIsland.Widgets;

namespace HeroUI.Screens.BrigandIsland
{
    public class BrigandIslandScreen : IUIStateHandler<PointOfInterest>, IPVSEStateChangeObserver
    {
        private BrigandIslandScreenView _view;
        private IUIExecutor _executor;
        private IViewPresenter _viewPresenter;
        private IActionPresenter _actionPresenter;

        public BrigandIslandScreen(IViewPresenter presenter, IActionPresenter actionPresenter, IUIExecutor executor, IUnityResourceInstantiator uiFactory, IPopupFactory popupFactory)
        {
            _viewPresenter = presenter;
            _executor = executor;
            _actionPresenter = actionPresenter;
        }

        public void Init()
        {
            CreateViewIfNull();
            ShowView();
        }

        public void OnEntry()
        {
            Init();
            ShowView();
        }

        public void OnEntryWithArguments(PointOfInterest poi)
        {
            OnEntry();

            PanToShire(poi);

            SwitchCharacters();

            var pvse = _viewPresenter.PVSEPresenter;

            // Each known access state hands over to its sub-state and returns; any other value
            // falls through to the error log.
            if (pvse.AccessState == PVSEAccessState.Open)
            {
                _executor.OpenBrigandIslandState(State.BrigandIslandOpen);
                return;
            }

            if (pvse.AccessState == PVSEAccessState.Assault)
            {
                _executor.OpenBrigandIslandState(State.BrigandIslandAssault);
                return;
            }

            if (pvse.AccessState == PVSEAccessState.Closed)
            {
                _executor.OpenBrigandIslandState(State.BrigandIslandClosed);
                return;
            }

            DebugLog.Error("PVSE access state is '{0}'", pvse.AccessState);
        }

        public void PanToShire(PointOfInterest poi)
        {
            float zoom = CameraUtils.ZoomPosition();
            Vector2 position = new Vector2(.525f, .425f); 
            (GameFlowManager._GameLoader as WorldMapLoader)._WorldMapController.FocusShire(poi.ShireId, zoom, position);
        }

        public void SwitchCharacters()
        {
            IPVSEPresenter pvse = _viewPresenter.PVSEPresenter;

            // One character is shown while the island is open or under assault, and the other in
            // any other state. The timeout observer reruns this so the choice follows state
            // changes.
            if (pvse.IsBrigandIslandOpen || pvse.AccessState == PVSEAccessState.Assault)
            {
                _view.Jerrika.SetActive(true);
                _view.Gillie_SpyGlass.SetActive(false);
            }
            else
            {
                _view.Jerrika.SetActive(false);
                _view.Gillie_SpyGlass.SetActive(true);
            }
        }

        public void OnExit(bool IsReentry)
        {
            DebugLog.Info("Brigand Island OnExit. Reentry={0}", IsReentry);
            HideView();
        }

        public bool CloseRequest()
        {
            return true;
        }

        /// <summary>
        /// Sub-screens parent their views under this anchor, so the main view must exist before a
        /// sub-screen view is built.
        /// </summary>
        public Transform GetSubPageAnchor()
        {
            return _view.SubPageAnchor;
        }

        private void CreateViewIfNull()
        {
            // The view is created once and reused on later entries.
            if (_view != null)
            {
                return;
            }

            GameObject instance = UnityEngine.Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.BRIGAND_ISLAND_MAIN_PANEL)) as GameObject;
            // Parented under the root UI panel with its local transform values kept, and left
            // inactive until ShowView runs.
            instance.transform.SetParent(UiUtils.RootPanel.transform, false);
            instance.SetActive(false);
            _view = instance.GetComponent<BrigandIslandScreenView>();
            if (_view != null)
            {
                // Closing the view routes to HandleOnScreenClosed, which opens the world map.
                _view.OnClose = HandleOnScreenClosed;
            }
        }

        private void ShowView()
        {
            _view.Show();
            SetupView();

            // Paired with the unregistration in HideView.
            _viewPresenter.PVSEPresenter.RegisterForStateChangeTimeout(this);
        }

        private void SetupView()
        {
            _view.Setup(_viewPresenter.NetworkStatus);
        }

        private void HideView()
        {
            _view.Hide();

            _viewPresenter.PVSEPresenter.UnRegisterForStateChangeTimeout(this);
        }

        private void HandleOnScreenClosed()
        {
            _executor.OpenWorldMap();
        }

        #region IPVSEStateChangeObserver implementation

        public void OnStateChangeTimeout()
        {
            SwitchCharacters();
        }

        #endregion

        #region IUIStateHandler implementation
        public void Dispose()
        {
        }

        #endregion
    }
}
