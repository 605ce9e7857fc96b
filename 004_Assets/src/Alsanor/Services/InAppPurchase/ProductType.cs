/*
 * The kinds of product; consumable is the only kind.
 */
namespace Alsanor.Services.InAppPurchase
{
	public enum ProductType
	{
		Consumable
	}
}
