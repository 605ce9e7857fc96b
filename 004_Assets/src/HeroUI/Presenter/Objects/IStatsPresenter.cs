/*
 * A table of stat presenters keyed by StatType.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IStatsPresenter
    {
        NoAllocationTable<StatType, IStatPresenter> Stats { get; }
    }
}
