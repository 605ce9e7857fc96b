/// <summary>
/// Values are set explicitly, so reordering members does not change their numbers.
/// </summary>
public enum QueueablePopupOperationOrder
{
	/// <summary>
	/// Anything goes
	/// </summary>
	Lowest = 0,

	/// <summary>
	/// goes before Lowest
	/// - the shire liberation overlay popup, and the regiment unlock popup (when coming from shire liberation) should really be displayed before the rest of the queued popups
	/// </summary>
	ShireLiberationRewards = 1
}
