/*
 * Shows a confirmation popup for selling an upgrade. The constructor creates a sell popup widget
 * and a content widget and fills the content with the upgrade and its cost. It then places that
 * content inside the popup and shows localized title, message and upgrade name texts. The title,
 * message and confirm text arrive as localization keys. Either button closes the popup first and
 * then runs its callback. The confirm path drops the upgrade the widget hands back and calls a
 * parameterless action.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using System;
using UnityEngine;

namespace HeroUI
{
    public class SellCardPopup : IPopup
    {
        SellPopupWidget _popup;
        SellObjectPopupContentWidget _sellObjectContentWidget;       
        Action _onConfirmCallback;
        Action _onCancelCallback;

        private string _title;
        private string _message;
        private string _confirmButtonText;

        private IUpgradePresenter _upgrade;

        public SellCardPopup(IUnityResourceInstantiator factory, string title, string message, string confirmButtonText, 
            IUpgradePresenter upgrade, Action onConfirmCallback, Action onCancelCallback)
        {
            _popup = factory.GetInstance<SellPopupWidget>();
            _sellObjectContentWidget = factory.GetInstance<SellObjectPopupContentWidget>();
            _onCancelCallback = onCancelCallback;
            _onConfirmCallback = onConfirmCallback;

            _upgrade = upgrade;

            _title = title;
            _message = message;
            _confirmButtonText = confirmButtonText;

            // Content is filled before InitPopup reparents it into the popup and shows it.
            setupContent(factory);
            InitPopup();
        }

        /// <summary>
        /// Hands the upgrade and the factory on to the content widget, which renders the upgrade
        /// together with its cost.
        /// </summary>
        protected void setupContent(IUnityResourceInstantiator factory)
        {
            _sellObjectContentWidget.ShowUpgradeWithCost(_upgrade, factory);
        }

        private void InitPopup()
        {
            _popup.ReparentWidgetIntoPopup(_sellObjectContentWidget);
            // The upgrade's Name goes through localization like the other texts. The upgrade
            // object itself is passed to Show, and HandleOnConfirmClicked receives it back.
            _popup.Show(
                LocalizationManager.GetLocalizedString(_title),
                LocalizationManager.GetLocalizedString(_message),
                LocalizationManager.GetLocalizedString(_upgrade.Name),
                _upgrade,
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
        /// The upgrade argument is not forwarded, because the confirm callback takes no parameters.
        /// </summary>
        private void HandleOnConfirmClicked(IUpgradePresenter updgrade)
        {
            this.Close();
            if (_onConfirmCallback != null)
            {
                _onConfirmCallback();
            }
        }

        /// <summary>
        /// Disposing and clearing the reference makes IsShown false afterwards. There is no null
        /// guard, unlike RecoverUnitInstaFinishPopup.Close.
        /// </summary>
        public void Close()
        {
            _popup.Dispose();
            _popup = null;
        }

        /// <summary>
        /// True only while the widget reference is held and its game object is active.
        /// </summary>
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
