/*
 * The icon name and unit type of one entry in IRegimentPresenter.DecimateTargets.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IDecimatePresenter
    {
        string IconName { get; }
        
        UnitType UnitType { get; }
    }
}
