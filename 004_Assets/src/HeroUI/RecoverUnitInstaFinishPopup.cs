/*
 * Shows a confirmation popup for instantly finishing one regiment's recovery. The constructor
 * creates the popup and illustration widgets, subscribes to the regiment's recovery events and
 * renders the title with the unit's name, the cost message, and a time-left line computed at the
 * current UTC time. A remaining-time change re-renders everything, and a full recovery closes the
 * popup as a cancel. Close is guarded by a null check, so disposing and unsubscribing happen at
 * most once.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using System;
using UnityEngine;

namespace HeroUI
{
    public class RecoverUnitInstaFinishPopup : IPopup, IWaitingTimeObserver, IRegimentRecoveringObserver
    {
        InstaFinishPopupWidget _popup;
        Action _onConfirmCallback;
        Action _onCancelCallback;
        private IRegimentPresenter _regiment;
        private FinishRegimentWidget _illustration;

        public RecoverUnitInstaFinishPopup(IUnityResourceInstantiator factory, IRegimentPresenter regiment, Action onConfirmCallback, Action onCancelCallback)
        {
            _popup = factory.GetInstance<InstaFinishPopupWidget>();
            this._regiment = regiment;
            _onCancelCallback = onCancelCallback;
            _onConfirmCallback = onConfirmCallback;

            _illustration = factory.GetInstance<FinishRegimentWidget>();

            // Listening starts before the first render, and Close is the only place that undoes
            // it.
            _regiment.ListenRecovery(this);
            RefreshPopup();
        }

        private void RefreshPopup()
        {
            var recovery = _regiment.CurrentRecovery;

            // The regiment's Name is used as a localization key.
            var unitName = LocalizationManager.GetLocalizedString(this._regiment.Name);
            var cost = recovery.InstantFinishCost.Amount;
            var localizedCurrency = LocalizationManager.GetLocalizedString(recovery.InstantFinishCost.TypeName);

            _popup.ReparentWidgetIntoPopup(_illustration.gameObject.transform);
            _popup.Show(
                LocalizationManager.GetLocalizedStringWithFormat("Barracks_InstaFinish_Recovery_Title", unitName),
                LocalizationManager.GetLocalizedStringWithFormat("Barracks_InstaFinish_Recovery_Message", cost, localizedCurrency),
                CreateDescription(recovery.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds)),
                string.Empty,
                HandleOnCancelClicked,
                LocalizationManager.GetLocalizedString("Barracks_InstaFinish_Recovery_Confirm"),
                HandleOnConfirmClicked,
                recovery.InstantFinishCost
            );
        }

        private void HandleOnCancelClicked()
        {
            this.Close();
            if (_onCancelCallback != null)
            {
                _onCancelCallback();
            }
        }

        private void HandleOnConfirmClicked()
        {
            this.Close();
            if (_onConfirmCallback != null)
            {
                _onConfirmCallback();
            }
        }

        /// <summary>
        /// Formats the seconds through StringUtils and inserts the result into the
        /// Popup_InstaFinish_TimeLeft localized format.
        /// </summary>
        string CreateDescription(int remainingSeconds)
        {
            var s = StringUtils.TransformSecondsIntoTimeString(remainingSeconds);
            var description = LocalizationManager.GetLocalizedStringWithFormat("Popup_InstaFinish_TimeLeft", s);
            return description;
        }

        /// <summary>
        /// The null guard makes repeated calls harmless. For example, a button click followed by a
        /// late FullRecovery disposes the widget and unlistens only on the first call.
        /// </summary>
        public void Close()
        {
            if (_popup != null)
            {
                _popup.Dispose();
                _popup = null;
                this._regiment.UnlistenRecovery(this);
            }
        }

        public void StartRecovery() { }

        public void PartialRecovery() { }

        /// <summary>
        /// A full recovery leaves nothing to pay for, so it always closes the popup and runs the
        /// cancel callback.
        /// </summary>
        public void FullRecovery()
        {
            this.HandleOnCancelClicked();
        }

        public void RemainingTimeChanged()
        {
            RefreshPopup();
        }

        /// <summary>
        /// True only while the widget reference is set and its game object is active in the
        /// hierarchy.
        /// </summary>
        public bool IsShown 
        {
            get 
            {
                return _popup != null && _popup.gameObject.activeInHierarchy;
            }
        }

        public bool CanCloseWithBackButton  { get { return true; } }
    }
}
