/*
 * Each frame, tilts the follower's x rotation against the main camera's pitch while keeping its y
 * and z.
 */
using UnityEngine;


public class TutorialTileIndicatorHandler : MonoBehaviour
{
	public UIObjectFollower Follower;

	public TutorialTileIndicatorTypeHandler Highground;
	public TutorialTileIndicatorTypeHandler Forest;
	public TutorialTileIndicatorTypeHandler Swamp;
	public TutorialTileIndicatorTypeHandler Village;
	public TutorialTileIndicatorTypeHandler Tower;

	public float CameraStartingAngle;

	public virtual void Update()
	{
		var camera = Camera.main;
		var cameraX = camera.transform.rotation.eulerAngles.x;

		// For example, a starting angle of 60 with the camera at 45 degrees gives 15. Camera.main
		// must exist, or this throws.
		var x = this.CameraStartingAngle + (cameraX * -1.0f);
		var y = this.Follower.transform.localRotation.eulerAngles.y;
		var z = this.Follower.transform.localRotation.eulerAngles.z;
		this.Follower.transform.localRotation = Quaternion.Euler(x, y, z);
	}
}
