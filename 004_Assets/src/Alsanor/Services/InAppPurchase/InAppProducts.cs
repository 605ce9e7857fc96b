/*
 * Splits purchase traffic into two directions. IStoreController holds the product list and accepts
 * requests to purchase, confirm and reload. IStoreCallback receives the outcomes: retrieved
 * products, successes, failures, deferrals, consumptions and native log lines.
 * IDeprecatedStoreListener reports only a succeeded transaction by its product id.
 */
using System.Collections.Generic;
using Alsanor.Services.InAppPurchase;

namespace Alsanor.Services.InAppPurchase
{
	public interface IDeprecatedStoreListener
	{
		void OnTransactionSucceeded (string productId);
	}

	public interface IStoreCallback {
		void OnProductsRetrieved(List<Product> products);
		void OnPurchaseFailed(PurchaseFailureDescription desc);
		void OnPurchaseSucceeded(Transaction transaction);
		void OnSetupFailed(InitializationFailureReason reason);
		void OnLogNativeMessage(UnityEngine.LogType type, string message);
		void OnPurchaseDeferred(string productId);
		void OnTransactionConsumed(string productId);
	}

	public interface IStoreController {
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
		void ReinitializeProductsAndTransactions();
		List<Product> Products { get; set; }
	}
}
