/// <summary>
/// The equipment slot an item fills; Item parses config slot names into it, ignoring case.
/// </summary>
public enum ItemSlot
{
    None,
    Weapon,
    Armor,
    Banner,
    Relic
}
