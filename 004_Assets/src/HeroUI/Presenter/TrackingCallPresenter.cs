/*
 * Hands out tracking call objects made by the tracking controller. Four of the calls pass straight
 * through. The loot call is filled from a reward before it is returned, and the view presenter is
 * kept for that step.
 */
using HeroUI.Presenter.Objects;
using Hero.Tracking;

namespace HeroUI.Presenter
{
	// The tracking calls that the screens send, made by the tracking controller; a loot call is filled from the reward.
	public class TrackingCallPresenter
	{
		private IViewPresenter _viewPresenter;
		private TrackingController _trackingController;

		public TrackingCallPresenter(IViewPresenter viewPresenter, TrackingController trackingController)
		{
			_viewPresenter = viewPresenter;
			_trackingController = trackingController;
		}

		public TrackPurchaseData createPurchaseCall()
		{
			return _trackingController.createPurchaseCall();
		}

		public TrackPromoteData createPromoteCall()
		{
			return _trackingController.createPromoteCall();
		}

		public TrackUpgradeCardData createUpgradeCardCall()
		{
			return _trackingController.createUpgradeCardCall();
		}

		public TrackMerchantData createMerchantCall()
		{
			return _trackingController.createMerchantCall();
		}

		public TrackLootData createLootCallForReward(Reward reward)
		{
			var call = _trackingController.createLootCall();
			call.ItemType = reward.RewardType.ToString();
			call.Item = reward.SupplyType;
			// A zero or negative Amount still counts as one item: Amount 0 gives Quantity 1, while
			// Amount 5 gives 5.
			call.Quantity = reward.Amount > 0 ? reward.Amount : 1;
			// The upgrade callback sets Rarity from the upgrade's Quality and the item callback
			// sets it from the item's Rarity; the other three reward kinds leave Rarity as the
			// controller made it.
			reward.CreateRewardPresenter(_viewPresenter,
				upgrade => call.Rarity = upgrade.Quality,
				item => call.Rarity = item.Rarity,
				resource => { }, consumable => { }, placeholder => { });
			return call;
		}
	}
}
