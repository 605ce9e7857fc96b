/// <summary>
/// Login-reward progress: the last rewarded day number and the current reward set id.
/// </summary>
public class ParsedLoginRewardState
{
	public int lastRewardedDay;
	public string currentLoginRewardSetId;
}
