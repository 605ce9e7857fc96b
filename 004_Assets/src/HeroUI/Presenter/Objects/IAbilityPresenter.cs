/*
 * Read-only display data for one regiment ability, including whether it is locked.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IAbilityPresenter
    {
        string Id { get; }
        string Icon { get; }
        string Name { get; }
        string Description { get; }
        bool IsLocked { get; }
    }
}
