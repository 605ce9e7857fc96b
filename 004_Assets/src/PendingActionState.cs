/// <summary>
/// Pending action states Open, Finished and Claimed, valued 0 to 2 in declared order.
/// </summary>
public enum PendingActionState
{
	Open,
	Finished,
	Claimed
}
