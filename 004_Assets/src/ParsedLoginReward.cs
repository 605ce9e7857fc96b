/// <summary>
/// Login reward set with id, title, dates held as strings and an initially empty reward array.
/// </summary>
public class ParsedLoginReward
{
    public string loginRewardSetId;
    public string fromDate;
    public string untilDate;
    public string loginRewardSetTitle;
    public ParsedReward[] loginRewards = new ParsedReward[0];
}
