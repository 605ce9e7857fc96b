/*
 * A stub store's configuration, given the products it should offer.
 */
using System.Collections.Generic;

namespace Alsanor.Services.InAppPurchase.Configuration
{
	public interface IStubStoreConfiguration : IStoreConfiguration
	{
		IStubStoreConfiguration SetProducts(List<Product> products);
	}
}
