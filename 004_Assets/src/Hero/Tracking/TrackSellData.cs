/*
 * Describes the sale of an item or a card and sends it once as a "sell" tracking event. The
 * presenter constructors fill the fields through Setup, which takes the price from the first sell
 * reward.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using Alsanor.Tracking;
using HeroUI.Presenter.Objects;

namespace Hero.Tracking
{
	public class TrackSellData
	{
		public const string SELL = "sell";

		private bool wasSubmitted;

		public TrackSellData(IItemPresenter item)
		{
			Setup(item);
		}

		public TrackSellData(IUpgradePresenter item)
		{
			Setup(item);
		}

		public TrackSellData()
		{
			ItemId = string.Empty;
			ItemType = string.Empty;
			Price = 0;
			Level = 0;
		}

		public string ItemType { get; set; }

		public string ItemId { get; set; }

		public int Price { get; set; }

		public int Level { get; set; }

		public void Setup(IItemPresenter item)
		{
            ItemType = "item";
            ItemId = item.Id;
			// With no sell rewards the price keeps its previous value, which is 0 on a fresh
			// instance.
			if (item.SellRewards.Count() > 0)
			{
				// Only the first reward's amount is used, cast to int; any other rewards are
				// ignored.
				Price = (int)item.SellRewards.FirstOrDefault().Amount;
			}
			Level = item.Level;
		}

		public void Setup(IUpgradePresenter item)
		{
            ItemType = "card";
            ItemId = item.Id;
			if (item.SellRewards.Count() > 0)
			{
				Price = (int)item.SellRewards.FirstOrDefault().Amount;
			}
			// Cards are always reported at level 0.
			Level = 0;
		}

		public void send()
		{
			if (wasSubmitted)
			{
				DebugLog.Info("Bug: You try to send the same call twice. Fix it!");
				return;
			}

			wasSubmitted = true;

			var type = SELL;

			var data = new Dictionary<string, object>();

			data.Add("price", Price);
			data.Add("level", Level);
			data.Add("item_type", ItemType);
			data.Add("item_id", ItemId);

			Alsanor.Tracking.Tracking.Track(type, data);
		}
    }
}
