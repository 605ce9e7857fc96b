/*
 * Supplies the display strings for a subscription offer popup, together with whether the offer was
 * accepted, its cost and its waiting-time presenter.
 */
namespace HeroUI.Presenter.Objects {
	public interface ISubscriptionPopupPresenter {
		string Title { get; }
		string Description { get; }
		string Offer { get; }
		string TotalReward { get; }
		string Availability { get; }
		string ButtonText { get; }
		string Illustration { get; }

		bool IsAccepted { get; }

		ICostPresenter CostPresenter { get; }
		IWaitingTimePresenter WaitingTime { get; }
	}

}
