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
            foreach (var stateInfo in fsm.GetInfo().States)
            {
                if (Equals(stateInfo.UnderlyingState, state) && stateInfo.Superstate != null)
                    return (TState)stateInfo.Superstate.UnderlyingState;
            }
            return state;
        }
    }
}
