/// <summary>
/// Groups conversion rate settings for item upgrade, instant finish, instant buy, regiment recovery
/// and regiment XP.
/// </summary>
public class ParsedConversionRates
{
    public ParsedItemUpgradeConversionRates itemUpgrade;
    public ParsedInstantFinishConversionRates instantFinish;
    public ParsedInstantBuyConversionRates instantBuy;
    public ParsedRegimentRecovery regimentRecovery;
    public ParsedRegimentXPConversionRate regimentXp;
}
