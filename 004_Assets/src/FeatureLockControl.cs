/*
 * Shows or hides its game object once, according to whether the configured feature is unlocked.
 */
using UnityEngine;

public class FeatureLockControl : MonoBehaviour {
	public FeatureType _featureType;

	private bool _verified = false;

	void Awake () {	
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Polls every frame until the GameFlowManager and its unlock controller exist, then checks
		// only once. A later unlock does not reactivate the object.
		if(_verified == false && GameFlowManager._Instance != null && GameFlowManager._FeaturesUnlockController != null) {
			_verified = true;

			// FeatureType.None leaves the object's active state unchanged.
			if(_featureType != FeatureType.None)
			{
				this.gameObject.SetActive ( GameFlowManager._FeaturesUnlockController.IsFeatureUnlocked(_featureType) );
			}
		}
	}
}
