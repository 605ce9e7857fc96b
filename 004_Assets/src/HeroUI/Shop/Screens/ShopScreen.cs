/*
 * A popup that lists the in-app offers. The view is made once and kept. Each Show clears the old
 * offer widgets and builds one widget per purchase from the view presenter, observing their
 * clicks. A click buys the item through the action presenter with the stored source, passing Close
 * as the first callback. Close hides the view, disposes the widgets, and fires OnClose once before
 * clearing it.
 */
using System;
using System.Collections.Generic;
using HeroUI.Shop.Widgets;
using UnityEngine;

namespace HeroUI.Shop.Screens
{
    // The diamond shop: the in-app offers, each bought through the store; `source` says where it was opened from.
    public class ShopScreen : IPopup, IWidgetClickObserver<ShopItemWidget>
    {
        private ScreenServices _services;
        private ShopScreenView _view;
        private List<ShopItemWidget> _items = new List<ShopItemWidget>();
        private string _source;

        /// <summary>
        /// One-shot: Close invokes it and then sets it to null, so a caller must set it again
        /// before the next show.
        /// </summary>
        public Action OnClose;

        public ShopScreen(ScreenServices services)
        {
            _services = services;
        }

        public void Show(string source)
        {
            _source = source;
            if (_view == null)
            {
                var prefab = ResourcesManager.Instance.Load(LoadingConstants.SHOP_PANEL) as GameObject;
                _view = UiUtils.DuplicateIntoUIRoot<ShopScreenView>(prefab.GetComponent<ShopScreenView>());
                _view.OnCloseButtonClicked = Close;
            }

            ClearItems();
            foreach (var shopItem in _services.ViewPresenter.GetInAppPurchases())
            {
                var item = _services.UiFactory.GetInstance<ShopItemWidget>(_view.ItemGrid.transform);
                item.Show(shopItem, _services.NetworkStatus);
                item.RegisterClickObserver(this);
                _items.Add(item);
            }
            // Repositioning runs once, after every widget has been added, so the grid lays them
            // all out together.
            _view.ItemGrid.Reposition();
            _view.gameObject.SetActive(true);
        }

        public void HandleOnClicked(ShopItemWidget item)
        {
            _services.ActionPresenter.BuyInAppShopItem(item.Item, _source, Close, () => { });
        }

        public bool IsShown
        {
            get { return _view != null && _view.gameObject.activeInHierarchy; }
        }

        public bool CanCloseWithBackButton
        {
            get { return true; }
        }

        public void Close()
        {
            _view.gameObject.SetActive(false);
            ClearItems();

            if (OnClose != null)
            {
                OnClose();
                OnClose = null;
            }
        }

        private void ClearItems()
        {
            foreach (var item in _items)
            {
                item.Dispose();
            }
            _items.Clear();
        }
    }
}
