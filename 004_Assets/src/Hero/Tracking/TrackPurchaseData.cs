/*
 * Holds the cost and subject of a purchase and sends them once as a "purchase" tracking event.
 * Costs can be copied from cost presenters, which fill only the diamond and gold fields.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using Alsanor.Tracking;

namespace Hero.Tracking
{
	public class TrackPurchaseData
	{
		/// <summary>
		/// Only PURCHASE is used as the event name by send; the other constants are not read in
		/// this class.
		/// </summary>
		public const string PURCHASE = "purchase";
		public const string UNLOCK_PROVINCE = "explore";
		public const string FINISH_UNLOCK_PROVINCE = "finish_explore";
		public const string GACHA_CHEST = "gacha";
		public const string RECOVER_ALL = "recover_all";
		public const string RECOVER = "recover";
		public const string UPGRADE = "upgrade";
		public const string FINISH_UPGRADE = "finish_upgrade";
		public const string FORGE = "forge";
		public const string FINISH_FORGE = "finish_forge";
		public const string MERCHANT_ITEM = "merchant_item";
		public const string MERCHANT_RELOAD = "merchant_reload";
		public const string MOUNT_BRIGAND_ISLAND = "mount_brigand_island";
		public const string START_EXPEDITION = "start_expedition";
		public const string EXPEDITION_SLOT = "expedition_slot";
		public static string TARGET_REPLACE_PVP = "pvpreplace";
		public static string TARGET_REPLACE_PVE = "pvereplace";

		/// <summary>
		/// Blocks a second send on the same instance; that send logs and returns instead.
		/// </summary>
		private bool wasSubmitted;

		public TrackPurchaseData()
		{
			Item = string.Empty;
			Card = string.Empty;
			Details = string.Empty;

		}
		
		public int Gold { get; set; }

		public int Diamond { get; set; }

		public string Item { get; set; }

		public string Card { get; set; }

		public int Timer { get; set; }

		public string Details { get; set; }

		public void send()
		{
			if (wasSubmitted)
			{
				DebugLog.Info("Bug: You try to send the same call twice. Fix it!");
				return;
			}

			wasSubmitted = true;

			var type = PURCHASE;

			var data = new Dictionary<string, object>();

			data.Add("gold", Gold);
			data.Add("diamond", Diamond);
			data.Add("item", Item);
			data.Add("card", Card);
			data.Add("timer", Timer);
			data.Add("details", Details);
			Alsanor.Tracking.Tracking.Track(type, data);
		}

		public void SetCostParameters(IEnumerable<ICostPresenter> costs)
		{
			// A null sequence leaves both currency fields unchanged.
			if (costs == null)
			{
				return;
			}
			// Costs are applied in order, so a later cost of the same type overwrites an earlier
			// one rather than adding to it.
			foreach (var c in costs)
			{
				SetCostParameters(c);
			}
		}

		public void SetCostParameters(ICostPresenter cost)
		{
			if (cost == null)
			{
				return;
			}
			// Types other than "hardCurrency" and "gold" are ignored, and the cast to int drops
			// any fractional part of the amount.
			if (cost.Type == "hardCurrency")
			{
				Diamond = (int)cost.Amount;
			}
			else if (cost.Type == "gold")
			{
				Gold = (int)cost.Amount;
			}
		}
	}
}
