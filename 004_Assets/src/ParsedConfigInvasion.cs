/// <summary>
/// Invasion setting holding only the price to reset a target.
/// </summary>
public class ParsedConfigInvasion
{
    public ParsedShopConfigCost targetResetPrice;
}
