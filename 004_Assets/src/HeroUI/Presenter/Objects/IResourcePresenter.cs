/*
 * The base resource view: a type key, a float amount and display texts. ICostPresenter extends it.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IResourcePresenter
    {
        string Type { get; }
        float Amount { get; }

        string IconName { get; }

        string TypeName { get; }

        string Description { get; }
    }
}
