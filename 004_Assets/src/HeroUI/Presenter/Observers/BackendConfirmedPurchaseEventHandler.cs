/*
 * Callback for a purchase the backend confirmed, carrying the parsed user state and the
 * transaction id.
 */
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Observers {

	public delegate void BackendConfirmedPurchaseEventHandler(ParsedUserState parsedUserState, string transactionId);
}
