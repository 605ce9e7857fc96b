/*
 * Exposes the regiment presenter that is currently selected.
 */
namespace HeroUI.Presenter.Objects
{
    public interface ISelectedRegimentPresenter
    {
        IRegimentPresenter RegimentPresenter { get; }
    }
}
