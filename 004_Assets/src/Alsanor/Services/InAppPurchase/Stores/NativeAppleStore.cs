/*
 * Binds AppleStore's native operations to C functions linked into the app itself, which is what
 * the "__Internal" library name means for Unity on iOS. Each INativeAppleStore method is
 * implemented explicitly and only forwards to its extern counterpart. So these methods are
 * reachable only through an INativeAppleStore reference, while the externs stay public statics.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using Alsanor.Services.InAppPurchase.Stores;

namespace Alsanor.Services.InAppPurchase.Stores
{
	public class NativeAppleStore : INativeAppleStore
	{
		[DllImport ("__Internal", EntryPoint = "canMakePayments")]
		public static extern bool canMakePayments();

		[DllImport ("__Internal", EntryPoint = "addPayment")]
		public static extern void addPayment(string productId, int quantity, string appUserName);

		[DllImport ("__Internal", EntryPoint = "finishTransaction")]
		public static extern void finishTransaction(string transactionId);

		/// <summary>
		/// The count is passed separately so native code knows the array length; AppleStore passes
		/// products.Length.
		/// </summary>
		[DllImport ("__Internal", EntryPoint = "getProducts")]
		public static extern void getProducts(string[] productIds, int count);

		[DllImport ("__Internal", EntryPoint = "productForId")]
		public static extern string productForId(string productId);

		/// <summary>
		/// Returns the transaction as a JSON string, which AppleStore parses for productId,
		/// transactionId and receiptInBase64.
		/// </summary>
		[DllImport ("__Internal", EntryPoint = "transactionDataForId")]
		public static extern string transactionDataForId(string transactionId);

		[DllImport ("__Internal", EntryPoint = "setGameObjectName")]
		public static extern void setGameObjectName (string gameObjectName);

		[DllImport ("__Internal", EntryPoint = "ios_setVerboseLogging")]
		public static extern void ios_setVerboseLogging(bool verbose);

		void 
			INativeAppleStore.AddPayment(string productId, int quantity, string appUserName)
		{
			addPayment (productId, quantity, appUserName);
		}

		void 
			INativeAppleStore.FinishTransaction (string transactionId)
		{
			finishTransaction (transactionId);
		}

		void
			INativeAppleStore.GetProducts(string[] productIds, int count)
		{
			getProducts (productIds, count);
		}

		string
			INativeAppleStore.ProductForId(string productId)
		{
			return productForId (productId);
		}
	
		string
			INativeAppleStore.TransactionDataForId(string transactionId)
		{
			return transactionDataForId (transactionId);
		}

		void
			INativeAppleStore.SetGameObjectName (string gameObjectName)
		{
			setGameObjectName (gameObjectName);
		}

		void
			INativeAppleStore.SetVerboseLogging (bool verbose)
		{
			ios_setVerboseLogging (verbose);
		}

		bool
			INativeAppleStore.CanMakePayments()
		{
			return canMakePayments ();
		}
	}
}
