/// <summary>
/// Holds a day number and a parsed pending action as pending-action data.
/// </summary>
public class SubscriptionActionAndReward : IPendingActionData
{
	public SubscriptionActionAndReward() { }

	public int Day {get;set;}
	public ParsedPendingAction Action {get;set;}
}
