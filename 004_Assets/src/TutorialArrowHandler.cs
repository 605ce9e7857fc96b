/*
 * Moves a tutorial arrow in UI space onto a world target. It projects the target through the
 * target layer's camera into the UI layer's camera and eases there over two seconds.
 */
using System.Collections;
using UnityEngine;
using BattleView;

[RequireComponent(typeof(UIObjectFollower))]
public class TutorialArrowHandler : UIHandler {

	UIObjectFollower _uiObjectFollower;
	public override void Awake() {
		_uiObjectFollower = GetComponent<UIObjectFollower>();
	}

	public void FollowTarget(Transform target, Vec3 offset3D, Vec2 offset2D) {
		var targetCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
		var cameraParent = NGUITools.FindCameraForLayer(this.gameObject.layer);

		// The 3D offset is added in world space before projecting. The result is viewport
		// coordinates of the target camera.
		var targetCameraOffset = targetCamera.WorldToViewportPoint(target.position + new Vector3(offset3D.x, offset3D.y, offset3D.z));
		var pixelSize = MathUtils.CalculateNGuiScreenPixelSize();

		targetCameraOffset = cameraParent.ViewportToWorldPoint(targetCameraOffset);
		// The 2D offset is scaled against 1024 by 768 units. For example, an x offset of 512 adds
		// half of the NGUI screen width in world units.
		targetCameraOffset.x = targetCameraOffset.x + (offset2D.x / 1024f) * pixelSize.x;
		targetCameraOffset.y = targetCameraOffset.y + (offset2D.y / 768f) * pixelSize.y;
		StartCoroutine(InterpolateAnim(this.gameObject.transform.position, targetCameraOffset, targetCamera, cameraParent, 2.0f));
	}

	IEnumerator InterpolateAnim(Vector3 valueFrom, Vector3 valueTo, Camera gameCamera, Camera uiCamera, float duration){
		float elapsed = 0.0f;
		while (elapsed < duration) {
			elapsed += Time.deltaTime;
			// SmoothStep eases in and out. The final frame can overshoot the duration slightly,
			// and the clamp then lands exactly on the target.
			float currentX = Mathf.Lerp (valueFrom.x, valueTo.x, Mathf.SmoothStep(0.0f, 1.0f, elapsed / duration));
			float currentY = Mathf.Lerp (valueFrom.y, valueTo.y, Mathf.SmoothStep(0.0f, 1.0f, elapsed / duration));
			float currentZ = Mathf.Lerp (valueFrom.z, valueTo.z, Mathf.SmoothStep(0.0f, 1.0f, elapsed / duration));
			this.gameObject.transform.position = new Vector3(currentX, currentY, currentZ);
			// Forces the local z to 0 after the world placement, so the arrow stays on the UI
			// plane.
			this.gameObject.transform.localPosition = new Vector3 (this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, 0.0f);
			yield return new WaitForEndOfFrame();
		}
	}
}
