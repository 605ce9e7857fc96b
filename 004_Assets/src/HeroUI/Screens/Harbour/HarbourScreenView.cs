/*
 * Builds the harbour screen. It groups shop items by ArtPackage and creates one ChestWidget per
 * group under Grid, using the package as the chest category. Chest animation delays are staggered
 * by creation index, and each chest's presses are routed to OnShopItemPressed. Setup and OnHide
 * dispose the previous chests, and Refresh asks every chest to reload its items.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Screens.Harbour
{
    public class HarbourScreenView : BaseScreenView
    {

        #region Constructors and destructors

        public HarbourScreenView()
        {
            OnClose = null;
            OnShopItemPressed = null;
        }

        #endregion


        #region Constants

        /// <summary>
        /// The chest index whose animation starts first; every other chest is delayed in proportion
        /// to its distance from it.
        /// </summary>
        private const int CHEST_TO_CENTER_ON = 0;
        private const float DEFAULT_ANIMATION_DELAY = 0.5f;
        private const float ANIMATION_DELAY_INCREMENT = 0.2f;

        #endregion

        #region Fields

        public UIGrid Grid;
        public UIScrollView ScrollView;

        /// <summary>
        /// Holds the chests created by the last Setup, in creation order; both Setup and OnHide
        /// dispose them.
        /// </summary>
        private readonly List<ChestWidget> _chestWidgets = new List<ChestWidget> ();
        private IShopItemPresenter diamondChestItem;
        private IShopItemPresenter diamondChestBundleItem;
        private IShopItemPresenter goldChestItem;
        private IShopItemPresenter goldChestBundleItem;

        #endregion

        #region Properties

        public Action OnClose {
            get;
            set;
        }

        public Action<IShopItemPresenter> OnShopItemPressed {
            get;
            set;
        }

        #endregion

        #region Overridden methods

        protected override void OnShow ()
        {
            gameObject.SetActive (true);
        }

        protected override void OnHide ()
        {
            DisposeAllWidgets ();
            gameObject.SetActive (false);
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Disposing first keeps repeated Setup calls from stacking old chests in the grid.
        /// </summary>
        public void Setup (List<IShopItemPresenter> shopItems, ScreenServices screenServices)
        {
            DisposeAllWidgets ();

            var chestNumber = 0;
            foreach (var keyValuePair in GroupByArtPackage(shopItems)) {
                var chestWidget = screenServices.UiFactory.CreateInstanceFromPath<ChestWidget>(LoadingConstants.CHEST_WIDGET, Grid.transform);
                chestWidget.Show(keyValuePair.Key, keyValuePair.Value, screenServices);
                // chestNumber counts chests in dictionary enumeration order, so the first chest
                // gets 0.5, the second 0.7, and so on.
                chestWidget.SetAnimationDelay(CalculateAnimationDelay(chestNumber));
                // Toggling the object off and on makes Unity run its disable and enable callbacks
                // again after the new delay has been set.
                chestWidget.gameObject.SetActive(false);
                chestWidget.gameObject.SetActive(true);
                chestWidget.OnPressed = HandleOnPurchaseItem;
                _chestWidgets.Add(chestWidget);

                chestNumber++;
            }

            // Lays out the new chests before the scroll view is positioned.
            Grid.Reposition ();
            ScrollToFirstWidget();
        }

        private void ScrollToFirstWidget()
        {
            // The view scrolls to the first chest only when there are exactly three chests;
            // ResetPosition runs in every case.
            if (_chestWidgets.Count == 3) {
                var firstWidget = _chestWidgets[0];
                ScrollView.ScrollTo(firstWidget.transform, true);
            }
            ScrollView.ResetPosition();
        }

        /// <summary>
        /// Each chest re-fetches its own items by Id, so the set of chests and their categories
        /// stays the same.
        /// </summary>
        public void Refresh ()
        {
            for (var i = 0; i < _chestWidgets.Count; i++) {
                var widget = _chestWidgets[i];
                widget.Refresh ();
            }
        }

        /// <summary>
        /// The delay grows with distance from CHEST_TO_CENTER_ON: index 0 gives 0.5, index 1 gives
        /// 0.5 + 1 × 0.2 = 0.7, and index 2 gives 0.9.
        /// </summary>
        private float CalculateAnimationDelay(float index)
        {
            return DEFAULT_ANIMATION_DELAY + (Math.Abs(CHEST_TO_CENTER_ON - index) * ANIMATION_DELAY_INCREMENT);
        }

        /// <summary>
        /// The first item of a package creates its list, and each group keeps its items in input
        /// order; an empty input yields an empty dictionary and no chests.
        /// </summary>
        private Dictionary<string, List<IShopItemPresenter>> GroupByArtPackage(List<IShopItemPresenter> shopItems)
        {
            var dict = new Dictionary<string, List<IShopItemPresenter>>();
            for (var index = 0; index < shopItems.Count; index++) {
                var shopItem = shopItems[index];
                if (!dict.ContainsKey(shopItem.ArtPackage))
                {
                    dict.Add(shopItem.ArtPackage, new List<IShopItemPresenter>());
                }
                dict[shopItem.ArtPackage].Add(shopItem);
            }
            return dict;
        }

        private void DisposeAllWidgets()
        {
            for (var i = 0; i < _chestWidgets.Count; i++) {
                var widget = _chestWidgets[i];
                widget.Dispose();
            }

            _chestWidgets.Clear ();
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Passes a chest's pressed shop item on to OnShopItemPressed, and does nothing when no
        /// handler is set.
        /// </summary>
        private void HandleOnPurchaseItem (IShopItemPresenter shopItem)
        {
            if (OnShopItemPressed != null) {
                OnShopItemPressed (shopItem);
            }
        }

        public void HandleOnClose ()
        {
            if (OnClose != null) {
                OnClose ();
            }
        }

        #endregion
    }
}
