namespace Alsanor.Services.InAppPurchase
{
	public class PurchaseEventArgs
	{		
		public Product purchasedProduct;
		public Transaction transaction;
	}

	public class PurchaseFailedEventArgs
	{		
		/// Additional details about the failure reason.
		public string message;
		
		/// The product for which the purchase was attempted.
		public Product purchasedProduct;
		
		public PurchaseFailureReason reason;
	}

	/// <summary>
	/// The raw failure as a store reports it, before its product id is resolved to a Product.
	/// </summary>
	public class PurchaseFailureDescription
	{
		public string message;
		public string productId;
		public PurchaseFailureReason reason;
	}
}
