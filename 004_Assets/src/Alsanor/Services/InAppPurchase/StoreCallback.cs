/*
 * Turns store-side events into listener calls, using the controller's Products list to map product
 * ids to Product objects. Retrieved products are stored on the controller before the listener
 * receives OnInitialized, so lookups work from then on. A successful purchase is confirmed here
 * only when the listener returns Complete. A Pending answer leaves confirmation to the listener.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Services.InAppPurchase
{
	public class StoreCallback : IStoreCallback
	{
		private IStoreController _storeController;
		private IStoreListener _storeListener;

		public StoreCallback(IStoreController controller, IStoreListener listener)
		{
			_storeController = controller;
			_storeListener = listener;
		}

		public void OnProductsRetrieved(List<Product> products)
		{
			_storeController.Products = products;
			_storeListener.OnInitialized(_storeController);
		}

		public void OnPurchaseFailed(PurchaseFailureDescription desc)
		{
			_storeListener.OnPurchaseFailed(new PurchaseFailedEventArgs {
				message = desc.message,
				purchasedProduct = GetProductForId(desc.productId),
				reason = desc.reason
			});
		}

		public void OnPurchaseSucceeded(Transaction transaction)
		{
			Product product = GetProductForId (transaction.productId);
			if (_storeListener.ProcessPurchase (new PurchaseEventArgs{ purchasedProduct = product, transaction = transaction }) 
				== PurchaseProcessingResult.Complete) 
			{
				_storeController.ConfirmPendingPurchase (product);
			}
		}

		public void OnSetupFailed(InitializationFailureReason reason)
		{
			_storeListener.OnInitializedFailed(reason);
		}

		public void OnLogNativeMessage(LogType type, string message)
		{
			_storeListener.OnLogNativeMessage(type, message);
		}

		public void OnPurchaseDeferred(string productId)
		{
			_storeListener.OnPurchaseDeferred(productId);
		}

		public void OnTransactionConsumed(string productId)
		{
			// Listeners that do not implement IDeprecatedStoreListener are not told about consumed
			// transactions.
			IDeprecatedStoreListener dep = _storeListener as IDeprecatedStoreListener;
			if (dep != null)
			{
				dep.OnTransactionSucceeded(productId);
			}
		}

		private Product GetProductForId(string productId)
		{
			// Returns null when no product has the id, so failure events can carry a null product.
			return _storeController.Products.FirstOrDefault(p => p.productId == productId);
		}
	}
}
