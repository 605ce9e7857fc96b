/*
 * A callback that receives the new State of a state machine.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IFsmStateChangeObserver
    {
        void OnStateChanged(State newState);
    }
}
