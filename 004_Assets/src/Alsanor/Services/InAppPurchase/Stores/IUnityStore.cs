/*
 * Store operations; StubStore answers each one through the callback passed to Initialize, so
 * Initialize must come first.
 */
namespace Alsanor.Services.InAppPurchase.Stores
{
	public interface IUnityStore
	{
		void Initialize(IStoreCallback callback);
		void RefreshProductsAndTransactions();
		void FinishTransaction(string productId);
		void Purchase(string productId, string developerPayload);
	}
}
