/*
 * A purchase as plain fields: product, transaction id, receipt, signature and store, plus a
 * tracking-data dictionary that starts empty.
 */
using System.Collections.Generic;

namespace Alsanor.Services.InAppPurchase
{
	public class Transaction
	{
		public string productId;
		public string transactionId;
		public string receiptInBase64;
		public string signature;
		public StoreId storeId;
		public Dictionary<string, object> trackingData = new Dictionary<string, object>();
	}
}
