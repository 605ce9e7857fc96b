/// <summary>
/// Consumable definition: id, art id, rarity, buy cost, sell revenue and effect.
/// </summary>
public class ParsedConsumableConfig
{
    public string id;
    public string artId;
    public string rarity;
    public ParsedShopConfigCost cost;
    public ParsedShopConfigCost revenue;
    public ParsedConsumableEffect effect;
}
