using System.Collections.Generic;

using UnityEngine;


namespace Tutorial.Preconditions {
	/// <summary>
	/// Precondition to enable and disable a given game object which has an UiButton component.
	/// </summary>
	public class ToggleButtonEnablePrecondition :ITutorialPrecondition {
		
		private string _goName;
		private bool _initialEnable;
		private bool _revert;
		private GameObject _go;
		private bool _failed;
		
		/// <summary>
		/// Toggles the visibility of the object for the duration of the precondition (by default).
		/// </summary>
		/// <param name="gameObjectName">Name of the game object where the UIButton is assigned</param>
		/// <param name="initialEnable">If the button should initially be enabled.</param>
		/// <param name="revert">If the original state should be set after the precondition has ended.</param>
		public ToggleButtonEnablePrecondition(string gameObjectName, bool initialEnable = false, bool revert = true) {
			_goName = gameObjectName;
			_initialEnable = initialEnable;
			_revert = revert;
			_failed = false;
		}
		
		/// <summary>
		/// Shared by all instances and keyed by object name, so later steps can skip
		/// GameObject.Find for the same name. A destroyed object compares equal to null in Unity,
		/// which sends the lookup back to Find.
		/// </summary>
		private static Dictionary<string, GameObject> _cachedGo = new Dictionary<string, GameObject>();
		
		/// <summary>
		/// Apply this instance to its full extent.
		/// </summary>
		public void Apply() {
			if (_cachedGo.ContainsKey(_goName) && _cachedGo[_goName] != null) {
				_go = _cachedGo[_goName];
			}
			else {
				_go = GameObject.Find(_goName);
			}
			
			if(_go != null) {
				// The cache entry is written only when it is missing or points to a different
				// object.
				if (!_cachedGo.ContainsKey(_goName) || _cachedGo[_goName] != _go) {
					_cachedGo[_goName] = _go;
				}
				
				UIButton button = _go.GetComponent<UIButton>();
				if(button != null) {
					button.isEnabled = _initialEnable;
				}
			}
			else {
				_failed = true;
				DebugLog.Warning("Tutorial precondition element was not found : {0}", _goName);
			}
		}
		
		/// <summary>
		/// Revert this instance to its full extent.
		/// </summary>
		public void Revert() {
			if(_go != null && _revert) {
				UIButton button = _go.GetComponent<UIButton>();
				if(button != null) {
					// Revert sets the opposite of the applied value, not a remembered earlier
					// state. With the default initialEnable of false, it enables the button.
					button.isEnabled = !_initialEnable;
				}
			}
			// Cleared so that a second Revert does nothing.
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
