/*
 * One stat with its current and previous values, a ComparisionType between them, display texts and
 * a flag for percentage values.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IStatPresenter
    {
        StatType Type { get; }

        int Value { get; }
        int PrevValue { get; }
        string StringValue { get; }

        ComparisionType Comparision { get; }

        string IconName { get; }

        string Title { get; }
        string ShortTitle { get; }
        string Description { get; }

        bool IsPercentage { get; }

    }
}
