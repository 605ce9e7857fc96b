/*
 * Describes one looted item in settable properties and sends them as one loot call.
 */
using System.Collections.Generic;
using Alsanor.Tracking;

namespace Hero.Tracking
{
	public class TrackLootData
	{
		public const string LOOT = "loot";


		public TrackLootData()
		{
			// Strings start empty rather than null, and Quantity starts at 0.
			ItemType = string.Empty;
			Item = string.Empty;
			Rarity = string.Empty;
			Slot = string.Empty;
			Source = string.Empty;
			Category = string.Empty;
		}

		public string ItemType { get; set; }

		public string Item { get; set; }

		public int Quantity { get; set; }

		public string Rarity { get; set; }

		public string Slot { get; set; }

		public string Source { get; set; }

		public string Category { get; set; }

		/// <summary>
		/// Values are read when send runs, so properties set afterwards only affect a later send.
		/// </summary>
		public void send()
		{
			var data = new Dictionary<string, object>();

			data.Add("item_type", ItemType);
			data.Add("item", Item);
			data.Add("quantity", Quantity);
			data.Add("rarity", Rarity);
			data.Add("slot", Slot);
			data.Add("source", Source);
			data.Add("category", Category);

			Alsanor.Tracking.Tracking.Track(LOOT, data);
		}
	}
}
