/// <summary>
/// Declaration order sets the values: GenericStack 0, RegimentStats 1, Ability 2.
/// </summary>
public enum RegimentUpgradeType
{
    GenericStack,
    RegimentStats,
    Ability
}
