/// <summary>
/// Subscription states; None has value 0 and is therefore the default.
/// </summary>
public enum SubscriptionState
{
	None,
	OfferAvailable,
	OfferSeen,
	Open,
	Closed
}
