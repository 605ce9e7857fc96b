using UnityEngine;


namespace Tutorial.Preconditions {
	/// <summary>
	/// Centers the world map camera on a given game object at tutorial step start.
	/// </summary>
	public class FocusWorldMapOnObjectPrecondition :ITutorialPrecondition {

		private const float FOCUS_DURATION = 0.25f;

		private string _goName;
		private bool _animate;
		private bool _resetZoom;
		private bool _failed;

		/// <summary>
		/// Sets the object the camera is centered on at the start of the tutorial step.
		/// </summary>
		/// <param name="gameObjectName">Name of the game object to center on.</param>
		/// <param name="animate">If the camera moves there (else it jumps).</param>
		/// <param name="resetZoom">If the camera gets its default zoom (else it keeps its zoom).</param>
		public FocusWorldMapOnObjectPrecondition (string gameObjectName, bool animate, bool resetZoom) {
			_goName = gameObjectName;
			_animate = animate;
			_resetZoom = resetZoom;
			_failed = false;
		}

		/// <summary>
		/// Apply this instance to its full extent.
		/// </summary>
		public void Apply () {
			// Find only returns active objects, so an inactive target counts as not found.
			GameObject go = GameObject.Find(_goName);
			if(go != null) {
				// When the zoom is not reset, the current zoom is kept.
				float zoom = _resetZoom ? CameraUtils.singleton.CameraSettings.defaultZoom : CameraUtils.ZoomPosition();
				// Runs on GameFlowManager, since this precondition is not a MonoBehaviour.
				GameFlowManager._Instance.RequestCoroutine(
					CameraUtils.CenterCameraTo(go.transform.position, new Vector2(0.5f, 0.5f), zoom, _animate, FOCUS_DURATION));
			}
			else {
				// Stays true for the life of this instance; Apply never clears it.
				_failed = true;
				DebugLog.Warning("Tutorial precondition element was not found : {0}", _goName);
			}
		}

		/// <summary>
		/// Revert this instance to its full extent.
		/// </summary>
		public void Revert () {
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
