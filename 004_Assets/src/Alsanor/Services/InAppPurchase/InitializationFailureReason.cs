/*
 * Why a store could not be set up for purchasing.
 */
namespace Alsanor.Services.InAppPurchase
{
	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable
	}
}
