/*
 * Pairs an upgrade presenter with a flag saying whether that upgrade is applied.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IAppliedGroupedUpgradePresenter
    {
        bool IsApplied { get; }
        IUpgradePresenter Upgrade { get; }
    }
}
