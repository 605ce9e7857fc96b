namespace BattleView
{
    // The unit views of the battle, kept by the logic's units.
    public interface IUnitViewControllerDelegate
    {
    }
}
