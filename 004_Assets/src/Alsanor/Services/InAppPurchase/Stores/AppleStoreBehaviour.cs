/*
 * A Unity component that receives one-string messages and forwards each one to the matching
 * AppleStore method. The store field must be assigned before any message arrives. Awake keeps the
 * object alive across scene loads.
 */
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Services.InAppPurchase.Stores
{
	public class AppleStoreBehaviour : MonoBehaviour
	{
		
		public AppleStore store;
		
		void Awake ()
		{
			DontDestroyOnLoad (gameObject);
		}
		
		public void ProductsLoaded (string productsIds)
		{
			store.ProductsLoaded(productsIds);
		}
		
		public void TransactionSucceeded (string transactionId)
		{
			store.TransactionSucceeded(transactionId);
		}

		public void TransactionDeferred (string productId)
		{
			store.TransactionDeferred(productId);
		}
		
		public void TransactionCancelled (string productId)
		{
			store.TransactionCancelled(productId);
		}

		public void TransactionFailed (string productIdAndErrorCode)
		{
			store.TransactionFailed(productIdAndErrorCode);
		}

		public void LogNativeMessage (string message)
		{
			// Native log text is always forwarded at LogType.Log.
			store.LogNativeMessage(LogType.Log, message);
		}
		
	}
}
