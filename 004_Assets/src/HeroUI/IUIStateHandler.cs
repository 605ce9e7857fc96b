using HeroUI.Presenter.Objects;
using Stateless;

namespace HeroUI
{
    /// <summary>
    /// Contract shared by every handler arity. Only the entry method differs, by how many arguments
    /// the transition carries (0 to 3).
    /// </summary>
    public interface IUIStateBaseHandler
    {
        /// <summary>
        /// called in state.OnExit
        /// </summary>
        void OnExit(bool IsReentry);

        /// <summary>
        /// gets called by the UIExecutor, when for example back is pressed
        /// returns true, when CloseState-Trigger can be executed, 
        /// false, if some sub-fsm handled the close request, and the state should not close yet
        /// </summary>
        bool CloseRequest();

        void Dispose();
    }

    public interface IUIStateHandler : IUIStateBaseHandler
    {

        void OnEntry();
    }

    /// <summary>
    /// For states entered with one argument; T must match the type the transition passes.
    /// </summary>
    public interface IUIStateHandler<T> : IUIStateBaseHandler
    {
        void OnEntryWithArguments(T arg);
    }

    public interface IUIStateHandler<T1, T2> : IUIStateBaseHandler
    {
        void OnEntryWithArguments(T1 arg1, T2 arg2);
    }

    public interface IUIStateHandler<T1, T2, T3> : IUIStateBaseHandler
    {
        void OnEntryWithArguments(T1 arg1, T2 arg2, T3 arg3);
    }
}
