/// <summary>
/// Subscription config: a count and a rewards array that starts empty.
/// </summary>
public class ParsedSubscriptionConfig
{
	public int count;
	public ParsedReward[] rewards = new ParsedReward[0];
}
