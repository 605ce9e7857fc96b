/*
 * A three-way comparison result (neutral, positive or negative) that IStatPresenter.Comparision
 * uses alongside PrevValue.
 */
namespace HeroUI.Presenter.Objects
{
    public enum ComparisionType
    {
        Neutral,
        Positive,
        Negative
    }
}
