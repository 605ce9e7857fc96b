/*
 * Forwards purchase requests, confirmations and refreshes to an IUnityStore by product id, and
 * passes a null developer payload for purchases. Products is filled by StoreCallback once the
 * store has retrieved the products.
 */
using System.Collections.Generic;
using Alsanor.Services.InAppPurchase.Stores;

namespace Alsanor.Services.InAppPurchase.Controller
{
#pragma warning disable 0618	
	class StoreController : IStoreController
	{
		IUnityStore _store;
		public StoreController(IUnityStore store)
		{
			_store = store;
		}

		public void InitiatePurchase(Product product)
		{
			InitiatePurchase(product.productId);
		}

		public void InitiatePurchase(string productId)
		{
			_store.Purchase(productId, null);
		}

		public void ConfirmPendingPurchase(Product product)
		{
			_store.FinishTransaction(product.productId);
		}

		public void ReinitializeProductsAndTransactions()
		{
			_store.RefreshProductsAndTransactions();
		}

		#region implemented abstract members of IStoreController

		public List<Product> Products { 
			get; 
			set;
		}

		#endregion
	}
#pragma warning restore 0618
}
