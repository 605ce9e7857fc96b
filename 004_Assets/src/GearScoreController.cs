/*
 * Init must supply the conversion rates before any score is non-zero. A score is the named scalar
 * table's value at the item's level, rounded to an int. Without rates, or for a rarity that has no
 * scalar, the score is 0.
 */
using System;

/// <summary>
/// An item's gear score: its rarity's gear score scalar table at the item's level.
/// </summary>
public class GearScoreController
{
    private ScalarTablesController _scalarTablesController;
    private ItemUpgradeConversionRates _itemRates;

    public GearScoreController(ScalarTablesController scalarTablesController)
    {
        _scalarTablesController = scalarTablesController;
    }

    public void Init(ItemUpgradeConversionRates itemRates)
    {
        _itemRates = itemRates;
    }

    public int GetItemsGearScore(string rarity, int level)
    {
        string scalar = _itemRates != null ? _itemRates.GetGearScoreScalar(rarity) : null;
        if (scalar == null)
        {
            return 0;
        }
        // Math.Round uses banker's rounding, so 12.5 gives 12 and 13.5 gives 14.
        return (int)Math.Round(_scalarTablesController.GetScalarValue(scalar, level));
    }

    public void Destroy()
    {
        _itemRates = null;
        _scalarTablesController = null;
    }
}
