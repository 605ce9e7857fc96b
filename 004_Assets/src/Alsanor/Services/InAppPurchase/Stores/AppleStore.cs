/*
 * Drives purchases on Apple devices through an INativeAppleStore and turns the string messages
 * coming back from native code into IStoreCallback events. Initialize must run before
 * RetrieveProducts, because setup failures and product results go to the stored callback.
 * Successful transactions wait in pendingTransactions, keyed by product id, until
 * FinishTransaction completes them natively. As a result, at most one purchase per product is open
 * at a time. Each transaction gets price and currency data from its product's JSON before it
 * reaches the callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Alsanor.Foundation.Json;

using Alsanor.Services.InAppPurchase.Configuration;
using UnityEngine;

namespace Alsanor.Services.InAppPurchase.Stores
{
#pragma warning disable 0618
	public class AppleStore : IStoreConfiguration, IAppleStoreConfiguration, IUnityStore
	{
		private const string TRANSACTION_ERROR_NOT_AVAILABLE = "1";
		private const string TRANSACTION_ERROR_NOT_ALLOWED = "2";

		/// <summary>
		/// Holds one entry per product id; a new TransactionSucceeded for the same product replaces
		/// the stored transaction.
		/// </summary>
		private Dictionary<string,Transaction> pendingTransactions = new Dictionary<string,Transaction> ();
		
		private IStoreCallback _storeCallback;
		private INativeAppleStore _nativeAppleStore;		
		private string[] _products;
		private string _applicationUserName;
		private bool _verboseLogging;

		public AppleStore(INativeAppleStore nativeAppleStore = null)
		{
			// Callers may inject another INativeAppleStore; by default the DllImport-backed
			// NativeAppleStore is used.
			_nativeAppleStore = nativeAppleStore ?? new NativeAppleStore();
		}

		#region IAppleStoreConfiguration

		public IAppleStoreConfiguration SetApplicationUserName(string value)
		{
			_applicationUserName = value;
			return this;
		}

		/// <summary>
		/// Takes effect only if called before Initialize, which is where the flag is passed to
		/// native code.
		/// </summary>
		public IAppleStoreConfiguration EnableVeboseLogging()
		{
			_verboseLogging = true;
			return this;
		}

		#endregion

		#region IUnityStore implementation
		public void Initialize(IStoreCallback callback)
		{
			_storeCallback = callback;
			// Native code is given this name for its callbacks. AppleStoreBehaviour has the
			// matching one-string methods that forward those callbacks here.
			_nativeAppleStore.SetGameObjectName ("PaymentGameObject");
			if (_verboseLogging) 
			{
				_nativeAppleStore.SetVerboseLogging (true);
			}
		}

		public void RefreshProductsAndTransactions ()
		{
			// Reuses the ids from the last RetrieveProducts call, so that call must have happened
			// first.
			RetrieveProducts (_products);
		}

		public void FinishTransaction (string productId) 
		{
			// After the native finish and the consumed notice, the entry is removed so the product
			// can be bought again. A product id with no entry produces an UnknownTransaction
			// failure instead.
			if (pendingTransactions.ContainsKey(productId)) {
				_nativeAppleStore.FinishTransaction(pendingTransactions[productId].transactionId);
				_storeCallback.OnTransactionConsumed(productId);
				pendingTransactions.Remove(productId);
			} else {
				_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription() {
					reason = PurchaseFailureReason.UnknownTransaction,
					productId = productId,
					message = "trying to consume a transaction that is not pending"
				});
			}
		}

		public void Purchase(string productId, string developerPayload)
		{
			// Refuses a second purchase while a transaction for the same product is still waiting
			// for FinishTransaction.
			if (pendingTransactions.ContainsKey(productId)) {
				_storeCallback.OnPurchaseFailed(new PurchaseFailureDescription(){
					reason = PurchaseFailureReason.ExistingPurchasePending,
					productId = productId,
					message = "trying to purchase a transaction that is already pending"
				});
				return;
			}
			
			// Always requests quantity 1 and passes the user name set through
			// SetApplicationUserName, which may be null.
			_nativeAppleStore.AddPayment (productId, TRANSACTION_QUANTITY, _applicationUserName);
		}			

		#endregion

		#region IStoreConfiguration implementation
		
		public void RetrieveProducts(string[] products)
		{
			_products = products;
			if (!_nativeAppleStore.CanMakePayments ()) 
			{
				_storeCallback.OnSetupFailed (InitializationFailureReason.PurchasingUnavailable);
				return;
			}
			_nativeAppleStore.GetProducts (products, products.Length);
		}
		#endregion

		private const int TRANSACTION_QUANTITY = 1;

		public void ProductsLoaded(string productIds)
		{
			var products = GetProductsFromIds (productIds);

			// An empty or null id list, for example "", yields no products and therefore a
			// NoProductsAvailable setup failure.
			if (products.Count > 0) {
				_storeCallback.OnProductsRetrieved (products);
			} else {				
				_storeCallback.OnSetupFailed (InitializationFailureReason.NoProductsAvailable);
			}
		}

		public void TransactionSucceeded (string transactionId) 
		{
			var transaction = jsonToTransaction(_nativeAppleStore.TransactionDataForId(transactionId));
			// The transaction is recorded before the callback is notified, so a FinishTransaction
			// issued during OnPurchaseSucceeded finds the entry.
			pendingTransactions[transaction.productId] = transaction;
			_storeCallback.OnPurchaseSucceeded (transaction);
		}

		public void TransactionDeferred (string productId)
		{
			_storeCallback.OnPurchaseDeferred (productId);
		}

		public void TransactionCancelled (string productId)
		{
			_storeCallback.OnPurchaseFailed (new PurchaseFailureDescription () {
				productId = productId,
				message = "Transaction cancelled",
				reason = PurchaseFailureReason.UserCancelled
			});
		}

		public void TransactionFailed (string productIdAndErrorCode)
		{
			string message;
			// Expects "productId|code". For example, "gem|2" gives PaymentDeclined with "Payment
			// not allowed", while an unrecognised code keeps Unknown and puts the whole input in
			// the message.
			string[] idAndCode = productIdAndErrorCode.Split (new [] {'|'});
			string productId = idAndCode [0];
			var reason = PurchaseFailureReason.Unknown;
			if (idAndCode [1] == TRANSACTION_ERROR_NOT_AVAILABLE) 
			{
				reason = PurchaseFailureReason.ProductUnavailable;
				message = "Product not available";
			} else if (idAndCode [1] == TRANSACTION_ERROR_NOT_ALLOWED)
			{
				reason = PurchaseFailureReason.PaymentDeclined;
				message = "Payment not allowed";
			} else {
				message = "Unknown reason (" + productIdAndErrorCode + ")";
			}
			_storeCallback.OnPurchaseFailed (new PurchaseFailureDescription () {
				productId = productId,
				message = message,
				reason = reason
			});
		}

		public void LogNativeMessage (LogType type, string message)
		{
			_storeCallback.OnLogNativeMessage (type, message);
		}


		/* JSON Message Parsing */
		#region json parsing



		private Transaction jsonToTransaction(string transactionJson)
		{
			JSONNode dict = Alsanor.Foundation.Json.JSON.Deserialize (transactionJson);
			var transaction = new Transaction () {
				productId = dict.GetString("productId", null),
				transactionId = dict.GetString("transactionId", null),
				receiptInBase64 = dict.GetString("receiptInBase64", null),
				storeId = StoreId.AppleStore
			};

			var product = jsonToProduct(_nativeAppleStore.ProductForId(transaction.productId));
			if (product != null) {
				// en-US fixes '.' as the decimal separator whatever the device locale, so 0.99 is
				// written "0.99", never "0,99".
				var cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture ("en-US");
				cultureInfo.NumberFormat.NumberGroupSeparator = string.Empty; //error http://pt.stackoverflow.com/questions/7234/no-c-sharp-converter-int-at-sdecimal-separador-de-milhar
				transaction.trackingData ["price"] = product.priceAmount.ToString (cultureInfo);
				transaction.trackingData ["currency"] = product.currencyCode;
				transaction.trackingData ["price_currency_code"] = product.currencyCode;
				// Micros are priceAmount times one million, truncated to a whole number; 0.99
				// gives "990000".
				transaction.trackingData ["price_amount_micros"] = ((long)(product.priceAmount * 1000000)).ToString();
				
			}
			return transaction;
		}

		private Product jsonToProduct(string productJson)
		{
			// Missing keys fall back to null strings and a price of 0.
			JSONNode dict = Alsanor.Foundation.Json.JSON.Deserialize (productJson);
			Product prod = new Product () {
				productId = dict.GetString("productId", null),
				title = dict.GetString("title", null),
				description = dict.GetString("description", null),
				priceAmount = dict.GetFloat("priceAmount", 0.0f),
				priceText = dict.GetString("priceText", null),
				currencyCode = dict.GetString("currencyCode", null)

			};

			return prod;
		}

		private List<Product> GetProductsFromIds(string productIds)
		{
			var arrayProductIds = SplitIds (productIds);
			// Each id is looked up natively in turn; for example, "a|b" produces two products in
			// that order.
			return arrayProductIds.Select (productId => {
				var prodJson = _nativeAppleStore.ProductForId (productId);
				return jsonToProduct (prodJson);
			}).ToList ();
		}
	
		private string[] SplitIds (string productsIdsString)
		{
			var productIds = new string[0];

			if (!string.IsNullOrEmpty (productsIdsString)) {
				productIds = productsIdsString.Split (new [] {'|'});
			}

			return productIds;
		}

		#endregion
	}
#pragma warning restore 0618
}
