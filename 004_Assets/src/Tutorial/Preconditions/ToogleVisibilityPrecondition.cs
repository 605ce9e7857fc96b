using UnityEngine;


namespace Tutorial.Preconditions {
	/// <summary>
	/// Precondition to enable and disable a given game object.
	/// </summary>
	public class ToogleVisibilityPrecondition : ITutorialPrecondition {
		
		private string _goName;
		private bool _initialVisibility;
		private bool _revert;
		private GameObject _go;
		private bool _failed;

		/// <summary>
		/// Toggles the visibility of the object for the duration of the precondition (by default).
		/// </summary>
		/// <param name="gameObjectName">Name of the game object which visibility shall be toggled</param>
		/// <param name="initialVisibility">If the object should initially be visible.</param>
		/// <param name="revert">If the original state should be set after the precondition has ended.</param>
		public ToogleVisibilityPrecondition(string gameObjectName, bool initialVisibility = false, bool revert = true) {
			_goName = gameObjectName;
			_initialVisibility = initialVisibility;
			_revert = revert;
			_failed = false;
		}
		
		/// <summary>
		/// Apply this instance to its full extent.
		/// </summary>
		public void Apply() {
			// GameObject.Find returns only active objects, so an object that is already hidden is
			// not found and the precondition fails.
			_go = GameObject.Find( _goName );
			if(_go != null) {
				_go.SetActive(_initialVisibility);
			}
			else {
				_failed = true;
				DebugLog.Warning("Tutorial precondition element was not found : {0}", _goName);
			}
		}
		
		/// <summary>
		/// Revert this instance.
		/// </summary>
		public void Revert() {
			if(_go != null && _revert) {
				// Sets the opposite of the applied visibility, not the state the object had before
				// Apply.
				_go.SetActive(!_initialVisibility);
			}
			// Cleared so that a repeated Revert does nothing.
			_go = null;
		}
		
		/// <summary>
		/// Indicates that this instance could not be applied.
		/// </summary>
		/// <returns>Returns true, if it failed, else false.</returns>
		public bool Failed() {
			return _failed;
		}
	}
}
