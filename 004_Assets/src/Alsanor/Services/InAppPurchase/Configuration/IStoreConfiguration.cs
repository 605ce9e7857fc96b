/*
 * A store's configuration, asked to retrieve the products with the given ids.
 */
namespace Alsanor.Services.InAppPurchase.Configuration
{
	public interface IStoreConfiguration
	{
		void RetrieveProducts(string[] products);
	}
}
