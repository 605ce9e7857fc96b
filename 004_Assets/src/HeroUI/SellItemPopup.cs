/*
 * Shows a confirmation popup for selling an item. The constructor creates a sell popup widget and
 * a content widget, fills the content with the item and its cost, and then reparents it into the
 * popup and shows it. Title, message and confirm text are localization keys. The item name uses
 * the item's own LocalizedName without another lookup. Confirm closes the popup and passes on the
 * item the widget returns, and cancel closes it and runs a parameterless action.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using System;
using UnityEngine;

namespace HeroUI
{
    public class SellItemPopup : IPopup
    {
        SellPopupWidget _popup;
        SellObjectPopupContentWidget _sellObjectContentWidget;
        Action<IItemPresenter> _onConfirmCallback;
        Action _onCancelCallback;

        private string _title;
        private string _message;
        private string _confirmButtonText;

        private IItemPresenter _item;

        public SellItemPopup(IUnityResourceInstantiator factory, string title, string message, string confirmButtonText,
            IItemPresenter item, Action<IItemPresenter> onConfirmCallback, Action onCancelCallback)
        {
            _popup = factory.GetInstance<SellPopupWidget>();
            _sellObjectContentWidget = factory.GetInstance<SellObjectPopupContentWidget>();
            _onCancelCallback = onCancelCallback;
            _onConfirmCallback = onConfirmCallback;

            _item = item;

            _title = title;
            _message = message;
            _confirmButtonText = confirmButtonText;

            // The content must be populated before InitPopup places it inside the popup.
            setupContent(factory);
            InitPopup();
        }

        protected void setupContent(IUnityResourceInstantiator factory)
        {
            // Passes the item and the factory to the content widget, which shows the item with its
            // cost.
            _sellObjectContentWidget.ShowItemWithCost(_item, factory);
        }

        private void InitPopup()
        {
            _popup.ReparentWidgetIntoPopup(_sellObjectContentWidget);
            // The item is handed to Show, and the widget returns it through
            // HandleOnConfirmClicked.
            _popup.Show(
                LocalizationManager.GetLocalizedString(_title),
                LocalizationManager.GetLocalizedString(_message),
                _item.LocalizedName,
                _item,
                string.Empty,
                HandleOnCancelClicked,
                LocalizationManager.GetLocalizedString(_confirmButtonText),
                HandleOnConfirmClicked);
        }

        private void HandleOnCancelClicked()
        {
            this.Close();
            if (_onCancelCallback != null)
            {
                _onCancelCallback();
            }
        }

        /// <summary>
        /// The item received here comes from the widget, not from the _item field, and that is what
        /// the caller's callback gets.
        /// </summary>
        private void HandleOnConfirmClicked(IItemPresenter item)
        {
            this.Close();
            if (_onConfirmCallback != null)
            {
                _onConfirmCallback(item);
            }
        }

        /// <summary>
        /// After this IsShown is false. A second call would dispose a null reference because there
        /// is no guard.
        /// </summary>
        public void Close()
        {
            _popup.Dispose();
            _popup = null;
        }

        public bool IsShown
        {
            get
            {
                return _popup != null && _popup.gameObject.activeInHierarchy;
            }
        }

        public bool CanCloseWithBackButton { get { return true; } }
    }
}
