using System.Collections.Generic;
using Alsanor.Services.InAppPurchase.Configuration;
using Alsanor.ThreadSafe;

namespace Alsanor.Services.InAppPurchase.Stores
{
	/// The store used where no platform store is live: it lists the products it was given and takes no
	/// payment, so every purchase fails as declined.
	public class StubStore : IStubStoreConfiguration, IUnityStore
	{
		private IStoreCallback _storeCallback;
		/// <summary>
		/// Empty until SetProducts; with no products, setup fails.
		/// </summary>
		private List<Product> _products = new List<Product>();

		public IStubStoreConfiguration SetProducts(List<Product> products)
		{
			// Keeps the caller's list itself, so later changes to that list show in the next
			// retrieval.
			_products = products;
			return this;
		}

		public void Initialize(IStoreCallback callback)
		{
			_storeCallback = callback;
		}

		public void RetrieveProducts(string[] products)
		{
			// An empty product list is reported as a setup failure, not as zero products.
			if (_products.Count > 0) {
				_storeCallback.OnProductsRetrieved(_products);
			} else {
				_storeCallback.OnSetupFailed(InitializationFailureReason.NoProductsAvailable);
			}
		}

		public void RefreshProductsAndTransactions()
		{
			RetrieveProducts(null);
		}

		// Answers later, on the main thread, as a platform store does.
		public void Purchase(string productId, string developerPayload)
		{
			// The hop through a worker thread makes the failure arrive only after Purchase has
			// returned, never inside it.
			Scheduler.StartOnWorkerThread(() => Scheduler.ExecuteOnMainThread(() =>
				_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription() {
					reason = PurchaseFailureReason.PaymentDeclined,
					productId = productId,
					message = "The stub store takes no payment"
				})));
		}

		public void FinishTransaction(string productId)
		{
			// Nothing is ever pending here, so finishing any transaction reports an unknown one.
			_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription() {
				reason = PurchaseFailureReason.UnknownTransaction,
				productId = productId,
				message = "trying to consume a transaction that is not pending"
			});
		}
	}
}
