/// <summary>
/// Redeemable token: reward table id, creation value, quality, rewards and a used flag.
/// </summary>
public class ParsedRewardToken
{
	public string rewardTableId = string.Empty;

	public int created = -1;

	public string quality = string.Empty;

	public ParsedReward[] rewards = new ParsedReward[0];

	public bool used;
}
