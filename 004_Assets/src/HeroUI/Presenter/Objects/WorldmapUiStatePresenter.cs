namespace HeroUI.Presenter.Objects
{
	// The UI state for the navigation bar: which state the UI is in, and word when it changes.
	public class WorldmapUiStatePresenter
	{
		private IUIExecutor _executor;

		public WorldmapUiStatePresenter(IUIExecutor executor)
		{
			_executor = executor;
		}

		public State CurrentState
		{
			get { return _executor.CurrentState; }
		}

		public void RegisterOnStateChange(IFsmStateChangeObserver observer)
		{
			_executor.RegisterStateChangedObserver(observer);
		}

		public void UnregisterOnStateChange(IFsmStateChangeObserver observer)
		{
			_executor.UnregisterStateChangedObserver(observer);
		}
	}
}
