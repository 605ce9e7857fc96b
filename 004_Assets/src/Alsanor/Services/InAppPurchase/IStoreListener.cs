/*
 * Hears from a store: initialization success or failure, each purchase to process, failed or
 * deferred purchases, and native log messages.
 */
using UnityEngine;

namespace Alsanor.Services.InAppPurchase
{
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		void OnInitializedFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(PurchaseFailedEventArgs e);
		void OnLogNativeMessage(LogType type, string message);
		void OnPurchaseDeferred(string productId);
	}
}
