/*
 * Shows a confirmation popup for instantly finishing the recovery of every recovering regiment.
 * The constructor takes the presenter's recover-all collection, registers itself as that
 * collection's recovery observer and then renders the popup from the collection's current Recovery
 * cost. RemainingTimeChanged re-renders it. FullRecovery closes it as a cancel once no regiment is
 * recovering any more. Either button, or that automatic cancel, first closes the popup, which
 * disposes the widget and unregisters the observer, and only then runs the matching callback.
 */
using System;
using UnityEngine;

using HeroUI.Widgets;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

namespace HeroUI
{
    public class RecoverAllUnitsInstaFinishPopup : IPopup, IWaitingTimeObserver, IRegimentRecoveringObserver
    {
        private InstaFinishPopupWidget _popup;
        private Action _onConfirmCallback;
        private Action _onCancelCallback;
        private IViewPresenter _presenter;
        private IRegimentCollection _recoveringRegimentCollection;
        private FinishAllRegimentsWidget _illustration;

        public RecoverAllUnitsInstaFinishPopup(IViewPresenter presenter, IUnityResourceInstantiator factory, Action onConfirmCallback, Action onCancelCallback)
        {
            _presenter = presenter;
            _popup = factory.GetInstance<InstaFinishPopupWidget>();
            _onCancelCallback = onCancelCallback;
            _onConfirmCallback = onConfirmCallback;

            // The collection is kept in a field so that Close can later unregister from this same
            // instance.
            _recoveringRegimentCollection = this._presenter.GetRecoverAll();
            _recoveringRegimentCollection.ListenRecovery(this);
            _illustration = factory.GetInstance<FinishAllRegimentsWidget>();

            // The first render needs the popup widget, the illustration and the collection, so it
            // runs last in the constructor.
            RefreshPopup();
        }

        private void RefreshPopup()
        {
            // The cost is read again on every refresh, so a changed instant-finish cost shows up
            // after the next RemainingTimeChanged.
            var recovery = _recoveringRegimentCollection.Recovery;

            var cost = recovery.InstantFinishCost.Amount;
            var localizedCurrency = LocalizationManager.GetLocalizedString(recovery.InstantFinishCost.TypeName);

            // Reparenting runs on every refresh, so the illustration is placed back under the
            // popup's widget slot each time Show is issued again.
            _popup.ReparentWidgetIntoPopup(_illustration.gameObject.transform);
            // The message puts the cost amount and the localized currency name into the format
            // string. The description and close-text arguments are empty, so unlike the
            // single-unit popup no time-left text is shown. The cost object itself is passed as
            // the last argument.
            _popup.Show(
                LocalizationManager.GetLocalizedString("Barracks_InstaFinish_RecoverAll_Title"),
                LocalizationManager.GetLocalizedStringWithFormat("Barracks_InstaFinish_RecoverAll_Message", cost, localizedCurrency),
                string.Empty,
                string.Empty,
                HandleOnCancelClicked,
                LocalizationManager.GetLocalizedString("Barracks_InstaFinish_RecoverAll_Confirm"),
                HandleOnConfirmClicked,
                recovery.InstantFinishCost
            );
        }

        /// <summary>
        /// Closing comes before the callback, so the widget is already disposed and the observer
        /// removed when the caller reacts. A null callback is simply skipped.
        /// </summary>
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

        private string CreateDescription(int remainingSeconds)
        {
            var s = StringUtils.TransformSecondsIntoTimeString(remainingSeconds);
            var description = LocalizationManager.GetLocalizedStringWithFormat("Popup_InstaFinish_TimeLeft", s);
            return description;
        }

        /// <summary>
        /// Clearing _popup makes IsShown report false, and unlistening stops further recovery and
        /// time notifications from reaching this popup.
        /// </summary>
        public void Close()
        {
            this._popup.Dispose();
            this._popup = null;
            this._recoveringRegimentCollection.UnlistenRecovery(this);
        }

        /// <summary>
        /// True only while a widget reference is held and its game object is active in the
        /// hierarchy.
        /// </summary>
        public bool IsShown
        {
            get
            {
                return _popup != null && _popup.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Start and partial recovery events need no update in this popup.
        /// </summary>
        public void StartRecovery() { }

        public void PartialRecovery() { }

        /// <summary>
        /// A finished recovery closes the popup as a cancel only when the collection reports that
        /// no regiment is still recovering. While others are still recovering, the popup stays
        /// open.
        /// </summary>
        public void FullRecovery()
        {
            if (_recoveringRegimentCollection != null && !_recoveringRegimentCollection.IsAnyRegimentRecovering)
            {
                HandleOnCancelClicked();
            }
        }

        /// <summary>
        /// Rebuilds the whole popup from the collection's current Recovery.
        /// </summary>
        public void RemainingTimeChanged()
        {
            RefreshPopup();
        }

        public bool CanCloseWithBackButton { get { return true; } }
    }
}
