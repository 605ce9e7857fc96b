// The kinds of reward the server gives (a reward's "type").
public enum RewardType
{
    /// <summary>
    /// None is value 0, so it is the default for an unset RewardType.
    /// </summary>
    None,
    Resource,
    Item,
    RegimentUpgrade,
    Regiment,
    Consumable,
    Feature,
    ShopItem,
    Subscription,
    RewardTable,
    DailyLoginRewardPlaceholder
}
