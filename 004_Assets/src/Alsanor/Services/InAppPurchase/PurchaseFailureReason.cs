/*
 * Why a purchase failed, as a store reports it to its callback.
 */
namespace Alsanor.Services.InAppPurchase
{
	public enum PurchaseFailureReason
	{
		Unknown,
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		UnknownTransaction,
		ServerSideValidationFailedTryAgainLater
	}
}
