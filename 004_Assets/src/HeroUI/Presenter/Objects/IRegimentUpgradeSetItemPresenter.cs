/*
 * One upgrade within an upgrade set, with its state and three applicability checks: against costs,
 * with a given amount, or ignoring costs.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IRegimentUpgradeSetItemPresenter
    {
        string Id { get; }
        string UpgradeSetId { get; }
        string UpgradeSetItemId { get; }
        UpgradeSetItemState State { get; }
        IUpgradePresenter Upgrade { get; }

        bool CanBeApplied { get; }
        bool CanBeAppliedWithAmount(int amount);

        bool IsAffordable { get; }
        bool CanBeAppliedIgnoringCosts { get; }
    }
}
