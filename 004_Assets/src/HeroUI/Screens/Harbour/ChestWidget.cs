/*
 * Shows one chest category's shop items. With no unlocked item it shows a coming-soon panel.
 * Otherwise it shows cost buttons: a single button for the first free item, or one button per item
 * when none is free. Each button is created through the factory and mapped to its shop item, so a
 * click forwards that item to OnPressed. Show clears the previous buttons and availability
 * registration before rebuilding. Refresh fetches fresh presenters by Id and calls Show again, and
 * an availability change triggers Refresh. At most one item's waiting-time presenter is held, and
 * it drives the remaining-time label.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using UnityEngine;
using HeroUI.Widgets;
using HeroUI;

namespace HeroUI.Screens.Harbour
{
    /// <summary>
    /// The observer interfaces let buttons call HandleOnClicked and let shop items call
    /// AvailabilityChanged and RemainingTimeChanged on this widget.
    /// </summary>
    public class ChestWidget : HeroUIWidget, IWidgetClickObserver<ButtonWithCostWidget>, IAvailabilityChangeObserver, IWaitingTimeObserver
    {
        #region Public variables
        public GameObject ComingSoonContainer;
        public GameObject GeneralContainer;
        public UIGrid ButtonGrid;

        public UILabel RemainingTimeLabel;
        public UILabel TitleLabel;
        public UILabel DescriptionLabel;

        public GameObject[] Ships;
        public UITweener[] Tweens;
        #endregion
        
        #region Constructors and destructors

        public ChestWidget()
        {
            OnPressed = null;
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Show sets these fields, and Refresh and button creation reuse them, so Refresh needs
        /// Show to have run first.
        /// </summary>
        private ScreenServices _screenServices;
        private List<IShopItemPresenter> _shopItems;
        private string _category;
        /// <summary>
        /// The waiting-time presenter comes from the first item that accepted this widget as its
        /// availability observer; the next field keeps that item so the registration can be undone.
        /// </summary>
        private IWaitingTimePresenter _remainingTimePresenter;
        private IShopItemPresenter _remainingTimeShopItemPresenter;

        /// <summary>
        /// Maps each live button to its shop item. Clicks from a button not in the map are ignored,
        /// and the keys are the buttons that DisposeAllButtons disposes.
        /// </summary>
        private readonly Dictionary<ButtonWithCostWidget, IShopItemPresenter> _buttonShopItemMap = new Dictionary<ButtonWithCostWidget, IShopItemPresenter> ();

        #endregion
        
        #region Properties

        public Action<IShopItemPresenter> OnPressed {
            get;
            set;
        }

        #endregion

        #region Setup

        /// <summary>
        /// The arguments are stored before Cleanup so that Refresh can rebuild later. Cleanup drops
        /// the previous call's buttons and registration, so Show can be called repeatedly. The ship
        /// and labels are set for the category in both branches.
        /// </summary>
        public void Show (string category, List<IShopItemPresenter> shopItems, ScreenServices screenServices)
        {
            _screenServices = screenServices;
            _category = category;
            _shopItems = shopItems;
            Cleanup ();

            // An empty list, or one with no unlocked item, shows the coming-soon container instead
            // of any buttons.
            if (IsAnyShopItemUnlocked(shopItems)) {
                ComingSoonContainer.SetActive (false);
                GeneralContainer.SetActive (true);

                // Check for free ShopItems
                IShopItemPresenter firstFreeShopItem;
                // A free item takes precedence over all others. For example, items [A with cost, B
                // free, C free] show a single button, for B.
                var isAnyShopItemFree = TryGetFirstFreeShopItem (shopItems, out firstFreeShopItem);
                if (isAnyShopItemFree) {
                    SetupForFreeShopItem (firstFreeShopItem);
                } else {
                    SetupForShopItemsWithCost (shopItems);
                }
            } else {
                ComingSoonContainer.SetActive (true);
                GeneralContainer.SetActive (false);
            }

            ShowShip (category);
            SetLabels (category);
        }

        /// <summary>
        /// Gets a current presenter for each stored item by Id, keeping the old order, and rebuilds
        /// through Show with the same category and services.
        /// </summary>
        public void Refresh ()
        {
            var updatedShopItems = new List<IShopItemPresenter>();
            for (var i = 0; i < _shopItems.Count; i++) {
                var shopItem = _shopItems[i];
                updatedShopItems.Add(_screenServices.ViewPresenter.GetShopItem(shopItem.Id));
            }
            Show(_category, updatedShopItems, _screenServices);
        }

        /// <summary>
        /// Applies the same delay to every tween in Tweens; HarbourScreenView staggers this value
        /// per chest.
        /// </summary>
        public void SetAnimationDelay(float delay)
        {
            for (var i = 0; i < Tweens.Length; i++)
            {
                var tween = Tweens[i];
                tween.delay = delay;
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Besides the base disposal, also disposes the buttons and drops the availability
        /// registration.
        /// </summary>
        public override void Dispose ()
        {
            base.Dispose ();
            Cleanup ();
        }

        #endregion

        #region Clean up

        /// <summary>
        /// Activates only the ship whose GameObject name equals the naming-convention name for the
        /// category and deactivates the rest; if no name matches, no ship is shown.
        /// </summary>
        private void ShowShip(string category)
        {
            var shipName = NamingConventions.Assets.GatchaShipAnimatedIllustration(category);
            for (var i = 0; i < Ships.Length; i++)
            {
                var ship = Ships[i];
                ship.SetActive (ship.name == shipName);
            }
        }

        private void SetLabels(string category)
        {
            TitleLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.GatchaTitle(category));
            DescriptionLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.GatchaDescription(category));
        }

        /// <summary>
        /// Stops at the first unlocked item and returns false for an empty list.
        /// </summary>
        private bool IsAnyShopItemUnlocked(List<IShopItemPresenter> shopItems)
        {
            var hasUnlockedItem = false;
            for (var i = 0; i < shopItems.Count; i++)
            {
                var shopItem = shopItems[i];
                if (shopItem.Unlocked)
                {
                    hasUnlockedItem = true;
                    break;
                }
            }
            return hasUnlockedItem;
        }

        /// <summary>
        /// Returns the earliest free item in list order, or null and false when no item is free.
        /// </summary>
        private bool TryGetFirstFreeShopItem (List<IShopItemPresenter> shopItems, out IShopItemPresenter firstFreeShopItem)
        {
            for (var i = 0; i < shopItems.Count; i++) {
                var shopItem = shopItems [i];
                if (shopItem.IsFree) {
                    firstFreeShopItem = shopItem;
                    return true;
                }
            }

            firstFreeShopItem = null;
            return false;
        }

        /// <summary>
        /// Shows a single button for the free item and hides the remaining-time label; no
        /// availability observer is registered on this path.
        /// </summary>
        private void SetupForFreeShopItem (IShopItemPresenter shopItem)
        {
            DisposeAllButtons ();

            var button = CreateAndInitButtonWithCostWidget (shopItem);
            _buttonShopItemMap.Add (button, shopItem);

            RemainingTimeLabel.gameObject.SetActive (false);

            ButtonGrid.Reposition ();
        }

        /// <summary>
        /// Creates one button per item, each with a buy label localized from the item Id. Every
        /// item is offered for availability registration, but only the first that returns a
        /// waiting-time presenter is kept.
        /// </summary>
        private void SetupForShopItemsWithCost (List<IShopItemPresenter> shopItems)
        {
            DisposeAllButtons ();

            for (var i = 0; i < shopItems.Count; i++) {
                var shopItem = shopItems[i];
                var button = CreateAndInitButtonWithCostWidget (shopItem);
                button.AdditionalLabel.text = LocalizationManager.GetLocalizedString (NamingConventions.Localization.GatchaBuyButton (shopItem.Id));
                _buttonShopItemMap.Add (button, shopItem);

                RegisterAvailabilityChangesObserverIfAppropriate (shopItem);
            }

            ButtonGrid.Reposition ();
        }

        /// <summary>
        /// Parents the button under ButtonGrid.transform so Reposition can lay it out. The
        /// additional label is hidden for free items, and this widget is registered so that the
        /// button's clicks reach HandleOnClicked.
        /// </summary>
        private ButtonWithCostWidget CreateAndInitButtonWithCostWidget (IShopItemPresenter shopItem)
        {
            var button = _screenServices.UiFactory.CreateInstanceFromPath<ButtonWithCostWidget>(LoadingConstants.BUTTON_WITH_COST_WIDGET, ButtonGrid.transform);
            var displayOptions = new ButtonWithCostWidgetDisplayOptions
            {
                ShowAdditionalLabel = !shopItem.IsFree,
                Show_Free_LabelWhenCostIsFree = true
            };
            button.Init (_screenServices.NetworkStatus, displayOptions);
            button.SetCostPresenter (shopItem.Cost);
            button.RegisterClickObserver (this);
            return button;
        }

        private void Cleanup ()
        {
            DisposeAllButtons ();
            UnregisterListers ();
        }

        /// <summary>
        /// Registration is tried only while no presenter is held, and a null result leaves the
        /// field null so the next item gets tried. On success the label is filled at once instead
        /// of waiting for the first callback.
        /// </summary>
        private void RegisterAvailabilityChangesObserverIfAppropriate (IShopItemPresenter shopItem)
        {
            if (_remainingTimePresenter == null) {
                _remainingTimePresenter = shopItem.RegisterAvailabilityChanges (this);
                if (_remainingTimePresenter != null) {
                    _remainingTimeShopItemPresenter = shopItem;
                    RemainingTimeChanged ();
                }
            }
        }

        /// <summary>
        /// Unregisters from the item that supplied the presenter and clears both fields, so a later
        /// Show can register again.
        /// </summary>
        private void UnregisterListers ()
        {
            if (_remainingTimeShopItemPresenter != null) {
                _remainingTimeShopItemPresenter.UnregisterAvailabilityChanges (this);
            }

            _remainingTimePresenter = null;
            _remainingTimeShopItemPresenter = null;
        }

        private void DisposeAllButtons ()
        {
            // Buttons are disposed while the keys are enumerated, and the map is cleared only
            // afterwards because changing a Dictionary during enumeration throws.
            foreach (var item in _buttonShopItemMap.Keys) {
                item.Dispose ();
            }

            _buttonShopItemMap.Clear ();
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Computes the remaining seconds at the current UTC time and shows the formatted label
        /// only when that value is positive; zero or less leaves the label unchanged.
        /// </summary>
        public void RemainingTimeChanged ()
        {
            var remainingSeconds = _remainingTimePresenter.RemainingSeconds (HeroTime.UtcNowUnixFractionalSeconds);
            var localizedTime = StringUtils.TransformSecondsIntoTimeString (remainingSeconds);
            if (remainingSeconds > 0) {
                RemainingTimeLabel.gameObject.SetActive (true);
                RemainingTimeLabel.text = LocalizationManager.GetLocalizedStringWithFormat ("WorldMap_Harbour_Description", localizedTime);
            }
        }

        /// <summary>
        /// An availability change rebuilds the whole widget from fresh presenters.
        /// </summary>
        public void AvailabilityChanged ()
        {
            Refresh();
        }

        /// <summary>
        /// Forwards the clicked button's shop item to OnPressed; an unknown button or an unset
        /// callback does nothing.
        /// </summary>
        public void HandleOnClicked (ButtonWithCostWidget widget)
        {
            if ((_buttonShopItemMap.ContainsKey (widget)) && (OnPressed != null)) {
                OnPressed (_buttonShopItemMap[widget]);
            }
        }

        #endregion
    }
}
