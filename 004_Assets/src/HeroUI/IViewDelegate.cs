/*
 * Receives state-machine entry, exit and transition callbacks for views, with up to three typed
 * entry arguments.
 */
using Stateless;

namespace HeroUI
{
    public interface IViewDelegate
    {
        void OnStateEntry(State transition);
        void OnStateEntry<T1>(State transition, T1 arg1);
        void OnStateEntry<T1, T2>(State transition, T1 arg1, T2 arg2);
        void OnStateEntry<T1, T2, T3>(State transition, T1 arg1, T2 arg2, T3 arg3);
        void OnStateExit(State state, bool IsReentry);
        void OnTransition(StateMachine<State, Trigger>.Transition transition);
        /// <summary>
        /// Returns whether the given state may close.
        /// </summary>
        bool CloseRequest(State state);
    }
}
