/*
 * A rarity key with its display names, numeric level and int color code.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IRarityPresenter
    {
        string Rarity { get; }
        string RarityName { get; }
        string ColoredLocalizedRarityName { get; }

        int Level { get; }

        int ColorCode { get; }
    }
}
