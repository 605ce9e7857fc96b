/*
 * A shop purchase whose body is the whole PayloadData rather than separate parameters. It carries
 * a uuid, the shop item, the store receipt and tracking data.
 */
using System.Collections.Generic;

namespace Hero.Network
{
	public class BuyShopItem : StateDiffHeroMessage
	{
		public BuyShopItem (string userId, PayloadData payload) : base (userId)
		{
			_payload = payload;
		}

		private PayloadData _payload;

		public override object Payload {
			get { return _payload; }
		}

		public enum StoreId
		{
			UnknownStore,
			AppleStore,
			GooglePlayStore
		}

		public class Transaction
		{
			public string productId;
			public string receiptInBase64;
			public string signature;
			public StoreId storeId;
			public string transactionId;
		}

		public class PayloadData
		{
			public string uuid;
			public string shopItemId;
			public Transaction receipt;
			/// <summary>
			/// Starts empty rather than null, so callers can add entries directly.
			/// </summary>
			public Dictionary<string, object> tracking = new Dictionary<string, object> ();
		}
	}
}
