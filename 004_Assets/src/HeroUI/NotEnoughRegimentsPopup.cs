/*
 * Shows a localized popup telling the player they lack enough regiments, and dismisses itself once
 * recovery brings the available count up to the required minimum. The constructor gets the widget
 * and subscribes to the regiment collection's recovery events. It then shows the popup with both
 * button handlers and fills in the description text. Each partial-recovery event either refreshes
 * the text or closes the popup through the cancel path. Either button disposes the widget and
 * unsubscribes before the caller's callback runs.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using System;
using UnityEngine;
using HeroUI.Widgets;
using HeroUI.Presenter.Objects;

namespace HeroUI
{
    public class NotEnoughRegimentsPopup : IWaitingTimeObserver, IRegimentRecoveringObserver
    {
        private PopupWidget _popup;

        private Action _onConfirmCallback, _onCancelCallback;
        private ICostPresenter _resourceCost;

        private int _minToBring;

        private IPopupFactory _popupFactory;


        private IViewPresenter viewPresenter;
        private IRegimentCollection regimentCollection;

        public NotEnoughRegimentsPopup( IUnityResourceInstantiator factory
                                      , IViewPresenter viewPresenter
                                      , int minToBring
                                      , Action onConfirmCallback
                                      , Action onCancelCallback
                                      , IPopupFactory popupFactory
                                      , ICostPresenter costToRecoverAll = null )
        {
            this.viewPresenter = viewPresenter;
            _minToBring = minToBring;
            _popup = factory.GetInstance<NotEnoughRegimentsPopupWidget>();
            _onCancelCallback = onCancelCallback;
            _onConfirmCallback = onConfirmCallback;
            _resourceCost = costToRecoverAll;
            _popupFactory = popupFactory;
            // Must run before UpdateText, which reads regimentCollection and would dereference
            // null if the collection were not yet fetched.
            HookRecovery();
            InitPopup();
            UpdateText();
        }

        private void HookRecovery()
        {
            // The null check keeps a repeated call from subscribing this observer a second time.
            if(regimentCollection == null)
            {
                regimentCollection = viewPresenter.GetRegimentCollection();
                regimentCollection.ListenRecovery(this);
            }
        }

        private void RemoveHooks()
        {
            // Clearing the field after unlistening means a later call does not unlisten again.
            if(regimentCollection != null)
            {
                regimentCollection.UnlistenRecovery(this);
                regimentCollection = null;
            }
        }

        private void UpdateText()
        {
            int minToBring = _minToBring;
            int availableRegiments = regimentCollection.NumAvailableRegiments;
            int sickRegiments = regimentCollection.NumSickRegiments;
            // Format arguments are the minimum required, available plus sick, and available alone;
            // for example, minimum 5, available 2 and sick 3 give 5, 5 and 2.
            string descriptionText = LocalizationManager.GetLocalizedStringWithFormat("Not_Enough_Regiments_Popup_Description",
                                                                                      minToBring, availableRegiments + sickRegiments, availableRegiments);
            if(_popup != null)
            {
                _popup.Description.text = descriptionText;
            }
        }

        private void InitPopup()
        {
            string confirmText = LocalizationManager.GetLocalizedString("Not_Enough_Regiments_Popup_Button");
            string cancelText = LocalizationManager.GetLocalizedString("Not_Enough_Regiments_Popup_Cancel");
            string title = LocalizationManager.GetLocalizedString("Not_Enough_Regiments_Popup_Title");

            // The description is passed empty here and filled in right after by UpdateText.
            _popup.Show( title, string.Empty, cancelText, HandleOnCancelClicked, confirmText, HandleOnConfirmClicked);
        }

        private void HandleOnCancelClicked()
        {
            // Closing first disposes the widget and unhooks recovery before the caller's code
            // runs.
            Close();
            if( _onCancelCallback != null)
            {
                _onCancelCallback();
            }
        }

        private void HandleOnConfirmClicked()
        {
            Close();
            if( _onConfirmCallback != null )
            {
                _onConfirmCallback();
            }
        }

        private void Close()
        {
            _popup.Dispose();
            RemoveHooks();
        }

#region observer
        public void StartRecovery()
        {
            //nothing to do over here
        }

        public void PartialRecovery()
        {
            // With a minimum of 4, reaching 4 available closes the popup through the cancel path,
            // which also invokes the cancel callback; at 3 available only the text is refreshed.
            if (regimentCollection.NumAvailableRegiments >= _minToBring)
            {
                HandleOnCancelClicked();
            }
            else
            {
                UpdateText();
            }
        }

        /// <summary>
        /// Left empty, so only PartialRecovery updates or closes the popup.
        /// </summary>
        public void FullRecovery()
        {
            

        }

        public void RemainingTimeChanged()
        {
            // nothing to do.
        }
#endregion
    }
}
