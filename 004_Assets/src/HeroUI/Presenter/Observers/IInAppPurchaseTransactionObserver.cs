/*
 * Receives the stages of an in-app purchase: store initialization succeeding or failing, a
 * transaction starting, being deferred, succeeding or failing, being sent to the backend for
 * validation, and the backend's confirmation with the parsed user state. SetCurrentPurchaseActions
 * supplies the success and failure actions for the current purchase.
 */
using Alsanor.Services.InAppPurchase;
using System;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Observers {

	public interface IInAppPurchaseTransactionObserver {

		void HandleTransactionStartedEvent(string productId);

		void HandleInitializingSucceededEvent();

		void HandleInitializingFailedEvent(InitializationFailureReason reason);

		void HandleSentToBackendForValidationEvent();

		void HandleTransactionSucceededEvent(string productId);

		void HandleTransactionDeferredEvent(string productId);

		void HandleTransactionFailedEvent(PurchaseFailedEventArgs e);

		void HandleBackendConfirmedPurchaseEvent(ParsedUserState parsedUserState, string transactionId);

		void SetCurrentPurchaseActions(Action onSuccess, Action onFail);
	}

}
