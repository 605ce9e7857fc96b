/*
 * Combines the player's parsed subscription, the subscription config and the shop offer found
 * through the subscription controller into what the subscription screens read. State prefers the
 * subscription's own state string and otherwise falls back to whether an offer exists. Rewards are
 * rebuilt from the config on each read, scaled by a number of shipments. The timing and
 * remaining-rewards members dereference the subscription, and Cost dereferences the offer, so each
 * is only usable when that object exists.
 */
using System;
using System.Collections.Generic;
using Hero.Models;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// The diamond subscription for the screens: the player's running subscription (null while there is none),
	/// the rewards of its shipments from the config, and the shop's offer for it.
	/// </summary>
	public class SubscriptionPresenter : ISubscriptionPresenter
	{
		private IPresenterSource _source;
		private IViewPresenter _viewPresenter;
		private SubscriptionController _controller;
		private ParsedSubscription _subscription;
		private ParsedSubscriptionConfig _config;
		private string _shopItemId;

		public SubscriptionPresenter(IPresenterSource source, IViewPresenter viewPresenter, GameModel gameModel, SubscriptionController controller,
			ParsedSubscription subscription, ParsedSubscriptionConfig config, string shopItemId, string id)
		{
			_source = source;
			_viewPresenter = viewPresenter;
			_controller = controller;
			_subscription = subscription;
			_config = config;
			_shopItemId = shopItemId;
			Id = id;
		}

		public SubscriptionState State
		{
			get
			{
				// A null subscription or an empty state string falls through to the offer check;
				// otherwise the string is parsed ignoring case, and a value naming no
				// SubscriptionState makes Enum.Parse throw.
				if (_subscription != null && !string.IsNullOrEmpty(_subscription.state))
				{
					return (SubscriptionState)Enum.Parse(typeof(SubscriptionState), _subscription.state, true);
				}
				return ShopItem != null ? SubscriptionState.OfferAvailable : SubscriptionState.None;
			}
		}

		public List<IRewardPresenter> Rewards { get { return CreateRewards(1); } }

		/// <summary>
		/// The whole run: every amount times the configured shipment count, e.g. 10 per shipment
		/// over 30 shipments shows 300.
		/// </summary>
		public List<IRewardPresenter> TotalRewards { get { return CreateRewards(RewardsCount); } }

		public IWaitingTimePresenter ValidUntil { get { return new WaitingTimePresenter(_subscription.createdAt, _subscription.validUntil, null, false); } }

		public IWaitingTimePresenter NextReward { get { return new WaitingTimePresenter(_subscription.lastRewardAt, _subscription.nextRewardAt, null, false); } }

		public IWaitingTimePresenter OfferValidity
		{
			get
			{
				// Resolved through the presenter source, whereas the ShopItem property goes
				// through the controller.
				var shopItem = _source.GetShopItem(_shopItemId);
				return new WaitingTimePresenter(shopItem.ValidFrom, shopItem.ValidUntil, null, false);
			}
		}

		public int RewardsRemaining { get { return _subscription.rewardsRemaining; } }

		public int RewardsCount { get { return _config.count; } }

		public IEnumerable<ICostPresenter> Cost { get { return _source.GetCosts(ShopItem._Costs); } }

		public string Id { get; private set; }

		public Action<SubscriptionState> OnStateChanged { get; set; }

		private ShopItem ShopItem
		{
			// Takes the key of the pair the controller returns, and looks it up again on every
			// read.
			get { return _controller.GetSubscriptionFromId(_shopItemId).Key; }
		}

		// The rewards of one shipment, each amount multiplied by the given number of shipments.
		private List<IRewardPresenter> CreateRewards(int shipments)
		{
			var rewards = new List<IRewardPresenter>();
			var rewardActionExecutor = new RewardActionExecutor();
			foreach (var parsedReward in _config.rewards)
			{
				var reward = new ParsedReward { name = parsedReward.name, type = parsedReward.type, category = parsedReward.category, amount = parsedReward.amount * shipments };
				rewards.Add(new RewardPresenter(new Reward(reward, rewardActionExecutor), _viewPresenter));
			}
			return rewards;
		}
	}
}
