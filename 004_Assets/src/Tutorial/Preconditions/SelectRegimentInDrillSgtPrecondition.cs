using HeroUI.Presenter.Objects;

namespace Tutorial.Preconditions {
	/// <summary>
	/// Precondition for starting a tutorial step with a selected regiment (and opened drill sergeant panel).
	/// </summary>
	public class SelectRegimentInDrillSgtPrecondition :ITutorialPrecondition {

		private string _regimentId;

		/// <summary>
		/// Sets a regiment with a given id to be selected (and opens the drill sergeant panel).
		/// </summary>
		/// <param name="regimentId">Id of the regiment.</param>
		public SelectRegimentInDrillSgtPrecondition (string regimentId) {
			_regimentId = regimentId;
		}
		
		/// <summary>
		/// Apply this precondition to its full extent.
		/// </summary>
		public void Apply () {			
			// The presenter is looked up when the step starts, not when this object is built, so
			// the regiment only has to exist by then.
			IRegimentPresenter presenter = GameFlowManager._ViewPresenter.GetRegiment(_regimentId);
			GameFlowManager._UIStateMachine.OpenDrillSergeantWithUnit(presenter);
		}
		
		/// <summary>
		/// Revert this precondition to its full extent.
		/// </summary>
		public void Revert () {
		}

		/// <summary>
		/// Indicates that this instance could not be applied.
		/// </summary>
		/// <returns>Returns false in this case.</returns>
		public bool Failed() {
			// Apply either succeeds or throws, and the step treats a thrown exception as a
			// failure, so this never reports failure itself.
			return false;
		}
	}
}
