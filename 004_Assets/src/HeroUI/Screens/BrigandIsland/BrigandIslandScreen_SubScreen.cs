/*
 * Base controller for island sub-screens. On entry it builds the view once under the main screen's
 * sub-page anchor, using an asset path a subclass supplies, then shows the view and registers for
 * island state timeouts. On exit it unregisters and hides the view. Subclasses supply the asset
 * path, the view delegates and the timeout handling through the virtual hooks.
 */
using System;
using UnityEngine;

using HeroUI.Screens.BrigandIsland.Widgets;
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.BrigandIsland
{
    public class BrigandIslandSubScreen : IUIStateHandler, IPVSEStateChangeObserver
    {
        protected BrigandIslandSubScreenView _view;
        protected ScreenServices _services;

        private BrigandIslandScreen _mainScreen;

        public BrigandIslandSubScreen(ScreenServices services, BrigandIslandScreen mainScreen)
        {
            _services = services;

            _mainScreen = mainScreen;
        }

        public void Init()
        {
            CreateViewIfNull();
            ShowView();
        }

        public virtual void OnEntry()
        {
            Init();
            ShowView();

            // Paired with the unregistration in OnExit.
            _services.ViewPresenter.PVSEPresenter.RegisterForStateChangeTimeout(this);
        }

        public void PanToShire(PointOfInterest poi)
        {
            float zoom = CameraUtils.ZoomPosition();
            Vector2 position = new Vector2(.525f, .425f);
            (GameFlowManager._GameLoader as WorldMapLoader)._WorldMapController.FocusShire(poi.ShireId, zoom, position);
        }

        public virtual void OnExit(bool IsReentry)
        {
            DebugLog.Info("Brigand Island OnExit. Reentry={0}", IsReentry);

            _services.ViewPresenter.PVSEPresenter.UnRegisterForStateChangeTimeout(this);

            HideView();
        }

        public bool CloseRequest()
        {
            return true;
        }

        private void CreateViewIfNull()
        {
            if (_view != null)
            {
                return;
            }

            var vAssetPath = ResolveAssetPath();

            // A null path or a missing main screen skips creation and only logs an error, so the
            // view stays unset.
            if (vAssetPath != null  && _mainScreen != null)
            {
                var vInstance = UnityEngine.Object.Instantiate<GameObject>(ResourcesManager.Instance.Load<GameObject>(ResolveAssetPath()));
                // Parenting under the main screen's anchor requires the main screen's view to
                // exist already.
                vInstance.transform.SetParent(_mainScreen.GetSubPageAnchor(), false);
                vInstance.SetActive(false);

                _view = vInstance.GetComponent<BrigandIslandSubScreenView>();
                // Runs right after the view component is fetched, so subclasses can wire callbacks
                // before the view is first shown.
                InjectViewDelegates();
            }
            else
            {
                DebugLog.Error("Could not solve path of brigand island subscreen");
            }
        }

        protected virtual void InjectViewDelegates()
        {
        }

        /// <summary>
        /// The base version returns null, so a subclass that does not override this gets no view.
        /// </summary>
        protected virtual string ResolveAssetPath()
        {
            return null;
        }

        private void ShowView()
        {
            _view.Show();
        }

        private void HideView()
        {
            _view.Hide();
        }

        private void HandleOnScreenClosed()
        {
            _services.UIStateMachine.OpenWorldMap();
        }

        #region IPVSEStateChangeObserver implementation

        public virtual void OnStateChangeTimeout()
        {

        }
        #endregion

        #region IUIStateBaseHandler implementation
        public virtual void Dispose()
        {
        }
        #endregion
    }
}
