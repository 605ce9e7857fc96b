/*
 * Whether a purchase was fully processed or is still pending.
 */
namespace Alsanor.Services.InAppPurchase
{
	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}
}
