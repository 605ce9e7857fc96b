/*
 * Routes state-machine callbacks to per-state UI handlers that the factory supplies. Entry, exit
 * and close requests are each forwarded to the handler for that state. The entry overloads first
 * try the handler interface whose type arguments match the passed arguments, and fall back to the
 * argumentless entry. A handler that implements neither interface gets no entry call at all.
 * PreloadStates requests a fixed set of handlers up front, and adds Leaderboard only when the
 * Invasions feature is unlocked.
 */
namespace HeroUI
{
	public class HeroUIView : IViewDelegate
	{
		private UIStateHandlerFactory _stateFactory;
		private ScreenServices _services;

		public HeroUIView(UIStateHandlerFactory stateFactory, ScreenServices services)
		{
			_stateFactory = stateFactory;
			_services = services;
		}

		public void PreloadStates()
		{
			// The returned handlers are discarded, so these calls only matter for whatever the
			// factory does when a handler is requested.
			GetStateHandler(State.ForgeUnits);
			GetStateHandler(State.DrillSergeant);
			GetStateHandler(State.RegimentGridBarracks);
			GetStateHandler(State.Barracks);
			GetStateHandler(State.Inventory);

			// Leaderboard is requested only when Invasions is unlocked; with the feature locked it
			// is left until the state is actually entered.
			if(_services.ViewPresenter.IsFeatureUnlocked(FeatureType.Invasions))
				GetStateHandler(State.Leaderboard);

		}

		public IUIStateBaseHandler GetStateHandler(State state)
		{
			return _stateFactory.GetStateHandler(state);
		}

		public void OnStateExit(State state, bool IsReentry)
		{
			IUIStateBaseHandler exiting = GetStateHandler(state);
			// IsReentry is passed through so the handler can tell a re-entry of the same state
			// from a real exit.
			exiting.OnExit(IsReentry);
		}

		/// <summary>
		/// Transitions need no work here; each state's handler reacts through its entry and exit
		/// calls.
		/// </summary>
		public void OnTransition(Stateless.StateMachine<State, Trigger>.Transition transition)
		{
		}

		public bool CloseRequest(State state)
		{
			IUIStateBaseHandler exiting = GetStateHandler(state);
			return exiting.CloseRequest();
		}

		public void OnStateEntry(State state)
		{
			IUIStateBaseHandler entering = GetStateHandler(state);
			if (entering is IUIStateHandler)
			{
				((IUIStateHandler)entering).OnEntry();
			}
		}

		public void OnStateEntry<T1>(State state, T1 arg1)
		{
			IUIStateBaseHandler entering = GetStateHandler(state);
			// The check uses the compile-time T1, so a handler receives the argument only if it
			// implements IUIStateHandler for exactly that type.
			if (entering is IUIStateHandler<T1>)
			{
				((IUIStateHandler<T1>)entering).OnEntryWithArguments(arg1);
			}
			else if (entering is IUIStateHandler)
			{
				((IUIStateHandler)entering).OnEntry();
			}
		}

		public void OnStateEntry<T1, T2>(State state, T1 arg1, T2 arg2)
		{
			IUIStateBaseHandler entering = GetStateHandler(state);
			if (entering is IUIStateHandler<T1, T2>)
			{
				((IUIStateHandler<T1, T2>)entering).OnEntryWithArguments(arg1, arg2);
			}
			else if (entering is IUIStateHandler)
			{
				((IUIStateHandler)entering).OnEntry();
			}
		}

		public void OnStateEntry<T1, T2, T3>(State state, T1 arg1, T2 arg2, T3 arg3)
		{
			IUIStateBaseHandler entering = GetStateHandler(state);
			if (entering is IUIStateHandler<T1, T2, T3>)
			{
				((IUIStateHandler<T1, T2, T3>)entering).OnEntryWithArguments(arg1, arg2, arg3);
			}
			else if (entering is IUIStateHandler)
			{
				((IUIStateHandler)entering).OnEntry();
			}
		}
	}
}
