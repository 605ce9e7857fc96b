/*
 * One reward for display: its rarity as both a key and an index, its title texts, reward type, int
 * amount and the related resource.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IRewardPresenter
    {
        string Id { get; }
        string Rarity { get; }
        int RarityIndex { get; }
        string Title { get; }
        string Subtitle { get; }
        string Description { get; }
        RewardType RewardType { get; }
        int Amount { get; }
        IResourcePresenter Resource { get; }
    }
}
