using System;
using System.Linq;
using Stateless;

namespace HeroUI
{
    public static class StateMachineExtensions
    {
        /// <summary>
        /// the state that the given state is configured as a substate of, or the state itself when it has none
        /// </summary>
        public static TState GetSuperstateOrReturnSameStateOf<TState, TTrigger>(this StateMachine<TState, TTrigger> fsm, TState state)
        {
            // Only one level is resolved. A state nested two deep yields its direct superstate,
            // not the outermost one.
            foreach (var stateInfo in fsm.GetInfo().States)
            {
                // Equals is used because == is not available on the unconstrained generic TState.
                if (Equals(stateInfo.UnderlyingState, state) && stateInfo.Superstate != null)
                    return (TState)stateInfo.Superstate.UnderlyingState;
            }
            return state;
        }

        /// <summary>
        /// an entry action for the transitions into the state whose trigger has no OnEntryFrom action of its own
        /// </summary>
        public static StateMachine<TState, TTrigger>.StateConfiguration OnFallbackEntry<TState, TTrigger>(this StateMachine<TState, TTrigger>.StateConfiguration configuration, Action<StateMachine<TState, TTrigger>.Transition> entryAction)
        {
            return configuration.OnEntry(transition =>
            {
                // The lookup runs at entry time, so OnEntryFrom actions configured after this call
                // are still taken into account.
                var stateInfo = configuration.Machine.GetInfo().States.First(info => Equals(info.UnderlyingState, configuration.State));
                // Triggers are compared by their string form, which is how the state info records
                // them.
                if (!stateInfo.EntryActions.Any(action => action.FromTrigger == transition.Trigger.ToString()))
                    entryAction(transition);
            });
        }
    }
}
