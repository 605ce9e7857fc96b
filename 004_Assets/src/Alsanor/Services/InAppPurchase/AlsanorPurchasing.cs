using Alsanor.Services.InAppPurchase.Configuration;
using Alsanor.Services.InAppPurchase.Controller;

namespace Alsanor.Services.InAppPurchase
{
	/// Sets up the configured store: the listener hears from it through a store callback once the
	/// products are retrieved.
	public static class AlsanorPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = builder.InstantiateStore();
			var controller = new StoreController(store);
			// The callback is in place before the products are requested, so the listener can hear
			// the outcome.
			store.Initialize(new StoreCallback(controller, listener));
			((IStoreConfiguration)store).RetrieveProducts(builder.products.ToArray());
		}
	}
}
