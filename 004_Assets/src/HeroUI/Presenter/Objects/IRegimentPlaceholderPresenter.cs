namespace HeroUI.Presenter.Objects
{
    // A regiment placeholder as a regiment grid shows it.
    public interface IRegimentPlaceholderPresenter
    {
    }
}
