/*
 * Stands in for Google Play: it keeps the callback from Initialize, answers setup with a failure,
 * and answers every purchase or finish with a failed purchase. Initialize must come first, because
 * every other call reports through that callback.
 */
using Alsanor.Services.InAppPurchase.Configuration;

namespace Alsanor.Services.InAppPurchase.Stores
{
	/// The Google Play store. Its billing service lives in the Android player; where that is not
	/// present, purchasing is unavailable.
	public class GooglePlayStore : IGooglePlayConfiguration, IUnityStore
	{
		private IStoreCallback _storeCallback;
		private string _publicKey;

		public GooglePlayStore(string publicKey)
		{
			_publicKey = publicKey;
		}

		public IGooglePlayConfiguration SetPublicKey(string publicKey)
		{
			_publicKey = publicKey;
			return this;
		}

		public void Initialize(IStoreCallback callback)
		{
			_storeCallback = callback;
		}

		public void RetrieveProducts(string[] products)
		{
			// The product ids are not used; setup always fails with PurchasingUnavailable.
			_storeCallback.OnSetupFailed(InitializationFailureReason.PurchasingUnavailable);
		}

		public void RefreshProductsAndTransactions()
		{
			RetrieveProducts(null);
		}

		public void Purchase(string productId, string developerPayload)
		{
			_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription() {
				reason = PurchaseFailureReason.PurchasingUnavailable,
				productId = productId,
				message = "Google Play billing is not available"
			});
		}

		public void FinishTransaction(string productId)
		{
			// No purchase can be pending here, so finishing one always reports UnknownTransaction.
			_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription() {
				reason = PurchaseFailureReason.UnknownTransaction,
				productId = productId,
				message = "trying to consume a transaction that is not pending"
			});
		}
	}
}
