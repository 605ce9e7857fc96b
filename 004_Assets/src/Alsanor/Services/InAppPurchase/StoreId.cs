/*
 * Which store purchases go through, or that the store is unknown.
 */
namespace Alsanor.Services.InAppPurchase
{
	public enum StoreId
	{
		UnknownStore,
		AppleStore,
		GooglePlayStore
	}
}
