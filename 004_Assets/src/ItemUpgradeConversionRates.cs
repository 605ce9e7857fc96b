/// <summary>
/// The config's rates for items: the resource that pays for forging and the share of it a destroyed item gives
/// back, and per rarity the base values and scalar tables of forging costs and durations and of gear scores.
/// </summary>
public class ItemUpgradeConversionRates
{
    private ParsedItemUpgradeConversionRates _parsedRates;

    public ItemUpgradeConversionRates(ParsedItemUpgradeConversionRates parsedRates)
    {
        _parsedRates = parsedRates;
    }

    public string ResourceType
    {
        get { return _parsedRates != null ? _parsedRates.resourceType : null; }
    }

    public double CraftingFactor
    {
        // Gives -1 when no rates were parsed, so a negative factor means the rates are missing.
        get { return _parsedRates != null ? _parsedRates.craftingFactor : -1; }
    }

    public ParsedItemUpgradeValue GetItemValue(string rarity)
    {
        ParsedItemUpgradeValue value;
        // A missing config, a missing table and an unknown rarity all give null, so callers cannot
        // tell them apart.
        if (_parsedRates == null || _parsedRates.itemValue == null || !_parsedRates.itemValue.TryGetValue(rarity, out value))
        {
            return null;
        }
        return value;
    }

    public string GetGearScoreScalar(string rarity)
    {
        ParsedItemUpgradeValue value = GetItemValue(rarity);
        return value != null ? value.gearScoreScalar : null;
    }
}
