/// <summary>
/// The config's rates for items (per rarity: their gear score scalar).
/// </summary>
public class ItemUpgradeConversionRates
{
    private ParsedItemUpgradeConversionRates _parsedRates;

    public ItemUpgradeConversionRates(ParsedItemUpgradeConversionRates parsedRates)
    {
        _parsedRates = parsedRates;
    }

    public string GetGearScoreScalar(string rarity)
    {
        ParsedItemUpgradeValue value;
        if (_parsedRates == null || _parsedRates.itemValue == null || !_parsedRates.itemValue.TryGetValue(rarity, out value))
        {
            return null;
        }
        return value.gearScoreScalar;
    }
}
