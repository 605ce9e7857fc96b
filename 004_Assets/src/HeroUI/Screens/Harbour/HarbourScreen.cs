/*
 * Controls the harbour shop screen as a UI state: entering creates the view on demand and shows
 * it, and leaving hides it. The view is instantiated once from a prefab under the root panel and
 * then kept. Its close delegate returns to the world map. Its shop-item delegate starts a
 * purchase, passing a callback that shows the gatcha rewards. _isShowingView decides between a
 * full Setup with the unlocked gatcha shop items and a lighter Refresh.
 */
using System.Collections;

namespace HeroUI.Screens.Harbour
{
    using HeroUI.Presenter.Objects;
    using UnityEngine;

    public class HarbourScreen : IUIStateHandler<PointOfInterest>, IUIStateHandler<IShopItemPresenter>, IUIStateBaseHandler, IUIStateHandler
    {
        /// <summary>
        /// Set after the first ShowView and cleared by HideView. Each fresh entry therefore calls
        /// Setup, while a repeated show during the same visit calls Refresh.
        /// </summary>
        private bool                _isShowingView;
        private HarbourScreenView  _view;
        private ScreenServices      _services;
        GameObject networkBusyBlocker;

        public HarbourScreen(ScreenServices services)
        {
            _services = services;
        }

        public void OnEntry()
        {
            CreateViewIfNull();
            ShowView();
        }

        public void OnEntryWithArguments(IShopItemPresenter autoOpen)
        {
            CreateViewIfNull();
            ShowView();

            // Invokes the same delegate a tap would, so the purchase for autoOpen starts
            // immediately on entry.
            _view.OnShopItemPressed(autoOpen);
        }

        public void OnEntryWithArguments(PointOfInterest poi)
        {
            OnEntry();
            PanToShire(poi);
        }

        public void PanToShire(PointOfInterest poi)
        {
            var zoomParameter = CameraUtils.ZoomPosition();
            // Fixed target position handed to FocusShire together with the current zoom.
            var finalPosition = new Vector2(0.525f, 0.425f);
            (GameFlowManager._GameLoader as WorldMapLoader)._WorldMapController.FocusShire(poi.ShireId, zoomParameter, finalPosition, true);
        }

        public void OnExit(bool IsReentry)
        {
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

            var viewAsGameObject = GameObject.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.HARBOUR_PANEL)) as GameObject;
            viewAsGameObject.transform.SetParent(UiUtils.RootPanel.transform, false);
            // Created inactive; ShowView calls Show on it before anything else.
            viewAsGameObject.SetActive(false);

            _view = viewAsGameObject.GetComponent<HarbourScreenView>();

            if (_view != null)
            {
                _view.OnClose =  HandleOnScreenClosed;

                _view.OnShopItemPressed = (item) =>
                {
                    _services.Purchases.PurchaseShopItem(item, BuyShopItemAndClose);
                };
            }
        }

        private void ShowView()
        {
            _view.Show();

            if (!_isShowingView)
            {
                SetupView();
            }
            else
            {
                RefreshView();
            }

            _isShowingView = true;
        }

        private void SetupView()
        {
            _view.Setup(_services.ViewPresenter.GetUnlockedShopItemsOfType("gatcha"), _services);
        }

        private void RefreshView()
        {
            _view.Refresh();
        }



        private void HideView()
        {
            // Any blocker is released before the view is hidden, so it does not outlive the
            // screen.
            HideNetworkBusyBlocker();
            _view.Hide();
            _isShowingView = false;
        }


        private void HandleOnScreenClosed()
        {
            _services.UIStateMachine.OpenWorldMap();
        }

        private void ShowNetworkBusyBlocker()
        {
            var viewAsGameObject = GameObject.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.NETWORK_BUSY_FADETOBLACK)) as GameObject;
            viewAsGameObject.transform.SetParent(UiUtils.RootPanel.transform, false);
            viewAsGameObject.SetActive(true);
            networkBusyBlocker = viewAsGameObject;
        }

        IEnumerator FadeToBlack(GameObject obj)
        {
            // The object stays visible for two seconds before it is deactivated and destroyed.
            yield return new WaitForSeconds(2f);
            obj.SetActive(false);
            GameObject.Destroy(obj);
        }

        private void HideNetworkBusyBlocker()
        {
            if (networkBusyBlocker == null) { return; }

            // HarbourScreen is not a MonoBehaviour, so the coroutine runs on the blocker's
            // UIPanel. The field is cleared at once, so a second call does nothing while the
            // two-second delay runs.
            networkBusyBlocker.GetComponent<UIPanel>().StartCoroutine(FadeToBlack(networkBusyBlocker));
            networkBusyBlocker = null;
        }

        private void BuyShopItemAndClose(IShopItemPresenter shopItem)
        {
            _services.UIStateMachine.ShowGatchaRewards(shopItem);
        }

        public void Dispose()
        {
        }
    }
}
