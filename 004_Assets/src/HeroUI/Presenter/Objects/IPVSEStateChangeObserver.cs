/*
 * An observer registered with IPVSEPresenter for state change timeouts.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IPVSEStateChangeObserver
    {
        void OnStateChangeTimeout();
    }
}
