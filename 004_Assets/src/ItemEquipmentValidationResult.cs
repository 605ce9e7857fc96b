// Whether a regiment may equip an item: its star level allows the item's rarity, and its class the item's group.
public class ItemEquipmentValidationResult
{
    public bool _HasCorrectStarLevelForRarity;
    public bool _IsCorrectItemGroup;

    /// <summary>
    /// Both checks must pass for the regiment to equip it.
    /// </summary>
    public bool IsValid()
    {
        return _HasCorrectStarLevelForRarity && _IsCorrectItemGroup;
    }
}
