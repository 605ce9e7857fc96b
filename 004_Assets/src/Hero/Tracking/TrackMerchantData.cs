/*
 * Flattens merchant offer items into one "merchant" tracking event. The offer id is the first five
 * characters of a hash over all item values sorted by key, taken before the refresh source is
 * added.
 */
using System.Collections.Generic;
using System.Linq;
using Hero.Security;

namespace Hero.Tracking
{
	public class TrackMerchantData
	{
		public const string MERCHANT = "merchant";

		public TrackMerchantData()
		{
			Items = new List<TrackMerchantDataItem>();
			Purchased = false;
		}

		public List<TrackMerchantDataItem> Items { get; private set; }

		public bool Purchased { get; set; }

		public void Send()
		{
			var data = new Dictionary<string, object>();

			for (int i = 0, count = Items.Count; i < count; i++)
			{
				// Indices start at 1, giving keys like "item1"; ToDictionary throws on a repeated
				// key.
				data = data.Concat(Items[i].ToDict(i + 1)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			}

			var values = data.OrderBy(kv => kv.Key).Select(kv => kv.Value.ToString());
			var hash = SecurePlayerPrefs.GenerateMD5(string.Join(string.Empty, values.ToArray()));

			data.Add("refresh", Purchased ? "paid" : "timer");
			data.Add("offerid", new string(hash.Take(5).ToArray()));

			Alsanor.Tracking.Tracking.Track(MERCHANT, data);
		}
	}
}
