using HeroUI;
using HeroUI.Presenter.Objects;

/// <summary>
/// Offers the subscription on the world map (the popup the tutorial queues).
/// </summary>
public class SubscriptionPopupOperation : QueueablePopupOperation
{
	/// <summary>
	/// Passed to the offer popup as its source.
	/// </summary>
	private const string SOURCE = "tutorial";

	private ISubscriptionPresenter _subscription;

	public SubscriptionPopupOperation(ISubscriptionPresenter subscription)
	{
		_subscription = subscription;
	}

	public override void Execute(IUIExecutor executor, IPopupFactory popupFactory)
	{
		// The operation finishes only when the popup calls back.
		popupFactory.ShowSubscriptionOfferPopup(_subscription, SOURCE, Finish);
	}

	public override void Refresh()
	{
		// A refresh ends the operation at once.
		Finish();
	}
}
