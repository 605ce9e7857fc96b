/*
 * Collects product ids and selects, once, the store object that the purchase setup uses.
 * Configure<T> builds that object and caches it. InstantiateStore returns the same object as an
 * IUnityStore, or null before Configure has run.
 */
using System.Collections.Generic;
using Alsanor.Services.InAppPurchase.Stores;

namespace Alsanor.Services.InAppPurchase.Configuration
{
#pragma warning disable 0618
	public class ConfigurationBuilder
	{
		private IStoreConfiguration _configuration;
		public List<string> products = new List<string>();
		public ConfigurationBuilder()
		{
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(id);
			return this;
		}

		public ConfigurationBuilder AddConsumableProducts(IEnumerable<string> products)
		{
			foreach (var product in products)
			{
				AddProduct (product, ProductType.Consumable);
			}
			return this;
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			if (_configuration == null)
			{
				// This check comes first, so a T that AppleStore also satisfies, such as
				// IStoreConfiguration, yields AppleStore. Later calls reuse the cached object, and
				// the cast throws if it is not a T.
				if (typeof(T).IsAssignableFrom(typeof(AppleStore)))
				{
					_configuration = new AppleStore ();
				} 
				else if (typeof(T).IsAssignableFrom (typeof (GooglePlayStore))) 
				{
					_configuration = new GooglePlayStore(null);
				}
				else
				{
					_configuration = new StubStore();
				}
			}

			return (T)_configuration;
		}

		public IUnityStore InstantiateStore()
		{
			return (IUnityStore)_configuration;
		}
	}
#pragma warning restore 0618
}
