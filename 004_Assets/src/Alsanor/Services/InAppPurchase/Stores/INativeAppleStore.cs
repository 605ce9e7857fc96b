/*
 * The native Apple store calls: checking and adding payments, finishing transactions, fetching
 * products and transaction data, and setup.
 */
namespace Alsanor.Services.InAppPurchase.Stores
{
	public interface INativeAppleStore
	{
		bool CanMakePayments();
		void AddPayment(string productId, int quantity, string appUserName);
		void FinishTransaction(string transactionId);
		void GetProducts(string[] productIds, int count);
		string ProductForId(string productId);
		string TransactionDataForId(string transactionId);
		void SetGameObjectName(string gameObjectName);
		void SetVerboseLogging(bool verbose);
	}
}
