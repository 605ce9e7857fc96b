/*
 * Presents one subscription: its state, its rewards and total rewards, how many rewards remain out
 * of how many, its cost, and timers for validity, the next reward and the offer. OnStateChanged is
 * exposed as a settable Action of SubscriptionState.
 */
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects {

	public interface ISubscriptionPresenter {

		SubscriptionState State { get; }
		List<IRewardPresenter> Rewards { get; }
		List<IRewardPresenter> TotalRewards { get; }
		IWaitingTimePresenter ValidUntil { get; }
		IWaitingTimePresenter NextReward { get; }
		IWaitingTimePresenter OfferValidity { get; }

		int RewardsRemaining { get; }
		int RewardsCount { get; }

		IEnumerable<ICostPresenter> Cost { get; }

		string Id { get; }

		System.Action<SubscriptionState> OnStateChanged { get; set; }
	}

}
