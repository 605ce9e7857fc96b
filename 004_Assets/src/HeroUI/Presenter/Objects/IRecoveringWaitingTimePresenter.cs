namespace HeroUI.Presenter.Objects
{
    /// <summary>
    /// The wait of a regiment (or of all of them) recovering its losses.
    /// </summary>
    public interface IRecoveringWaitingTimePresenter : IWaitingTimePresenter
    {
    }
}
