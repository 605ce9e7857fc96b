/*
 * Wraps one parsed reward entry: it converts the entry's type string into a RewardType and copies
 * its name, amount and category. Two uses are keyed on that type. ApplyReward passes feature and
 * regiment-upgrade rewards to the injected action executor. CreateRewardPresenter builds a view
 * presenter for the reward, keeps it in a per-instance cache and hands it to the caller's callback
 * for that type. RewardType is set only in the constructor, so at most one cache field is ever
 * filled for a given instance.
 */
using System;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Rewards;

public class Reward
{
    private RewardType _rewardType;
    private string _supplyType;
    private int _amout;
    private string _id;

    private IRewardActionExecutor rewardActionPresenter;

    //CACHE
    private IUpgradePresenter _cachedUpgradePresenter = null;
    private IItemPresenter _cachedItemPresenter = null;
    private IResourcePresenter _cachedResourcePresenter = null;
    private IConsumablePresenter _cachedConsumablePresenter = null;
    private DailyLoginRewardPlaceholderPresenter _cachedDailyLoginRewardPlaceholderPresenter = null;


    /// <summary>
    /// Id and SupplyType are both taken from reward.name, so one string serves as the lookup key
    /// for view presenters and as the resource label passed to RewardResourcePresenter.
    /// </summary>
    public Reward(ParsedReward reward, IRewardActionExecutor rewardActionPresenter)
    {
        this.rewardActionPresenter = rewardActionPresenter;

        RewardType = StringUtils.StringToRewardType(reward.type);
        SupplyType = reward.name;
        Amount = reward.amount;
        Id = reward.name;
        Category = reward.category;
    }

    public RewardType RewardType { get; private set; }

    public string SupplyType { get; private set; }

    public int Amount { get; private set; }

    public string Id { get; private set; }

    public string Category { get; private set; }


    public void ApplyReward()
    {
        // Only Feature and RegimentUpgrade reach the executor, and they pass Id alone, so Amount
        // plays no part here; Resource and every type without a case return with no action.
        switch (RewardType)
        {
            case RewardType.Resource:
                break;

            case RewardType.Feature:
                rewardActionPresenter.AddFeature(Id);
                break;

            case RewardType.RegimentUpgrade:
                rewardActionPresenter.AddRegimentUpgrade(Id);
                break;

            default:
                break;
        }
    }

    public void CreateRewardPresenter(IViewPresenter viewPresenter, Action<IUpgradePresenter> upgradeCase, Action<IItemPresenter> itemCase,
                                      Action<IResourcePresenter> resourceCase, Action<IConsumablePresenter> consumableCase, Action<DailyLoginRewardPlaceholderPresenter> dailyRewardPlaceholderCase)
    {
        // Each call runs at most one of the five callbacks, chosen by RewardType; a type with no
        // case here, such as Feature, runs none. The presenter is fetched or built only on the
        // first call, and later calls reuse it and ignore the viewPresenter argument.
        switch (RewardType)
        {
            case RewardType.Item:
                if (_cachedItemPresenter == null)
                {
                    _cachedItemPresenter = viewPresenter.GetRewardItem(Id);
                }

                itemCase(_cachedItemPresenter);
                break;

            case RewardType.RegimentUpgrade:
                if (_cachedUpgradePresenter == null)
                {
                    // Upgrade and consumable presenters receive Amount as well as Id, while item
                    // presenters receive only Id.
                    _cachedUpgradePresenter = viewPresenter.GetRewardUpgrade(Id, Amount);
                }

                upgradeCase(_cachedUpgradePresenter);
                break;

            case RewardType.Resource:
                if (_cachedResourcePresenter == null)
                {
                    // Resource presenters are built directly from SupplyType and Amount instead of
                    // being requested from viewPresenter.
                    _cachedResourcePresenter = new RewardResourcePresenter(SupplyType, Amount);
                }

                resourceCase(_cachedResourcePresenter);
                break;

            case RewardType.Consumable:
                if (_cachedConsumablePresenter == null)
                {
                    _cachedConsumablePresenter = viewPresenter.CreateConsumable(Id, Amount);
                }

                consumableCase(_cachedConsumablePresenter);
                break;

            case RewardType.DailyLoginRewardPlaceholder:
                if (_cachedDailyLoginRewardPlaceholderPresenter == null)
                {
                    _cachedDailyLoginRewardPlaceholderPresenter = new DailyLoginRewardPlaceholderPresenter(Id);
                }

                dailyRewardPlaceholderCase(_cachedDailyLoginRewardPlaceholderPresenter);
                break;
        }
    }
}
