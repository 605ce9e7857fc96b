using System;

namespace Alsanor.Services.InAppPurchase
{
	/// A store listener that processes a purchase later: it hands back the work to run off the main thread.
	public interface IStoreListenerAsync
	{
		/// <summary>
		/// The returned action does the work, and the caller picks the thread it runs on.
		/// </summary>
		Action ProcessPurchaseAsync(PurchaseEventArgs e);
	}
}
