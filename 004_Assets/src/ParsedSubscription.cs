/// <summary>
/// Subscription state: a state string, login reward set id, and six integer counters and times that
/// all default to -1.
/// </summary>
public class ParsedSubscription
{
	public string state = string.Empty;
	public string currentLoginRewardSetId;
	public int lastRewardedDay = -1;
	public int lastRewardAt = -1;
	public int createdAt = -1;
	public int validUntil = -1;
	public int nextRewardAt = -1;
	public int rewardsRemaining = -1;
}
